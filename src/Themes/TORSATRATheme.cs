/*
 * Supplies the alternate theme with the same Theme properties as the default theme. It takes its
 * logo and background from a separate resource folder and uses different colors for group titles,
 * the active menu button, the measurement readout and validation states. All values are fixed in
 * the constructor.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xact.Models;

namespace Xact.Themes
{
    internal class TORSATRATheme : Theme
    {
        public TORSATRATheme()
        {
            this.MainMenuLogo = new BitmapImage(new Uri("pack://application:,,,/Resources/Themes/TORSATRA/logo.png"));
            this.MainWindowBackground = new BitmapImage(new Uri("pack://application:,,,/Resources/Themes/TORSATRA/background.png"));

            this.MainMenuBackground = new SolidColorBrush(Color.FromRgb(45, 45, 48));
            this.MainMenuGroupTitleForeground = new SolidColorBrush(Color.FromRgb(255, 58, 32));
            this.MainMenuButtonForeground = new SolidColorBrush(Color.FromRgb(153, 149, 147));
            this.MainMenuActiveButtonBackground = new SolidColorBrush(Color.FromRgb(181, 11, 14));
            this.MainMenuActiveButtonForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            this.MainMenuGroupTitleBorder = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            // As in the default theme, this lookup needs a running application and a RobotoBold
            // resource, and yields null if that resource is not a FontFamily.
            this.MainMenuActiveButtonFontFamily = System.Windows.Application.Current.FindResource("RobotoBold") as FontFamily;

            // Unlike the default theme, the primary and secondary readout colors differ here.
            this.MeasurementDisplaySecondaryForeground = new SolidColorBrush(Color.FromRgb(97, 183, 235));
            this.MeasurementDisplayPrimaryForeground = new SolidColorBrush(Color.FromRgb(0, 255, 48));
            this.MeasurementDisplayBackground = new SolidColorBrush(Color.FromRgb(45, 45, 48));

            this.GadgetBackground = new SolidColorBrush(Color.FromRgb(234, 224, 213));

            this.ValidationForegroundColorNONE = new SolidColorBrush(Color.FromRgb(0, 255, 48));
            this.ValidationForegroundColorPASS = new SolidColorBrush(Color.FromRgb(0, 255, 48));
            this.ValidationForegroundColorFAIL = new SolidColorBrush(Color.FromRgb(255, 0, 48));
            this.ValidationForegroundColorDEFAULT = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        }
    }
}
