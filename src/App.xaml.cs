using System;
using System.Windows;
using System.Windows.Media;
using AppView;
using Xact.Services;

namespace Xact
{
    /// <summary>
    /// The start, in the order the code requires: the data folders, the application resources the
    /// themes and the icons read, the main window (before the session is first read), the sign-in,
    /// then the main window shown.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The key of the icon font: XactButton.Icon and the converters hold Font Awesome code
        /// points (F058, F219, F2F7...). Use it as {DynamicResource IconFont}.
        /// </summary>
        public const string IconFontKey = "IconFont";

        /// <summary>
        /// The bold face of Roboto; DefaultTheme, TORSATRATheme and UnitedTheme read it with
        /// FindResource("RobotoBold").
        /// </summary>
        public const string RobotoBoldKey = "RobotoBold";

        /// <summary>
        /// Where the fonts are, relative to the application's resources, and the family inside
        /// each file: Roboto-Bold.ttf holds family "Roboto" (bold face only). The family of
        /// fa-solid-900.ttf is "Font Awesome 6 Free Solid" (name IDs 1 and 4; its typographic
        /// family is "Font Awesome 6 Free" with subfamily "Solid"), listed first, the typographic
        /// name after it as a fallback.
        /// </summary>
        public const string RobotoBoldSource = "./Resources/Fonts/Roboto-Bold.ttf#Roboto";
        public const string IconFontSource =
            "./Resources/Fonts/fa-solid-900.ttf#Font Awesome 6 Free Solid, ./Resources/Fonts/fa-solid-900.ttf#Font Awesome 6 Free";

        private static readonly XactDiag.Logger Log = XactDiag.CreateLogger("App");

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 1. The database, the config file and the state files live in these folders.
            XactFiles.InitializeFolders();

            // 2. The fonts, shipped as Resource items. The location names the file itself, so
            // RobotoBold holds the bold face only, whatever weight is asked of it. A code point
            // the free solid icon font lacks shows blank.
            var resourceRoot = new Uri("pack://application:,,,/");
            Resources[RobotoBoldKey] = new FontFamily(resourceRoot, RobotoBoldSource);
            Resources[IconFontKey] = new FontFamily(resourceRoot, IconFontSource);

            // 3. The main window before Session.CurrentSession is first read: the session builds a
            // DiagView window in its initializer, and the first window WPF creates becomes
            // MainWindow (CalibrationListView sets Owner = Application.Current.MainWindow).
            var mainWindow = new MainWindow();
            MainWindow = mainWindow;

            // 4. Sign-in. The main window follows Session.OnSignIn: its menu and first visible
            // master view come from there.
            var session = Session.CurrentSession;
            if (session.TryAutoSignIn()) {
                Log.I("Signed in automatically.");
            } else if (!ServiceFactory.UserService.GotUsers()) {
                // No operator yet: the super user creates the first one (SQLiteUserService makes
                // the first user saved a super user).
                Log.I("No operator exists: signed in as the super user.");
                session.SuperUserSignIn();
            } else {
                mainWindow.ShowLoginView();
            }

            // 5. Shown; MainWindow registers itself with the session in SourceInitialized, once
            // it has its HWND.
            mainWindow.Show();
        }
    }
}
