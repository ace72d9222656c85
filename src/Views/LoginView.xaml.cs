using System.Windows;
using System.Windows.Controls;

namespace Xact.Views
{
    /// <summary>
    /// The sign-in form the main window shows while no one is signed in. On success the session
    /// raises OnSignIn, and the main window then builds its menu and shows the first visible
    /// master view; on failure the error message stays on screen.
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
            Loaded += (s, e) => UserNameTextBox.Focus();
        }

        private void SignInButton_Click(object sender, RoutedEventArgs e)
        {
            // On success the main window has already replaced this view (Session.OnSignIn).
            if (Session.CurrentSession.SignIn(UserNameTextBox.Text, PasswordBox.Password))
                return;

            LoginErrorTextBlock.Visibility = Visibility.Visible;
            PasswordBox.Clear();
            PasswordBox.Focus();
        }
    }
}
