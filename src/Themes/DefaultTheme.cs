/*
 * Builds the default look of the application as a Theme. It loads two bitmaps from pack URIs
 * inside the application's resources, a set of solid brushes for the main menu, measurement
 * display, gadgets and validation states, and a bold font looked up in application resources.
 * Everything is assigned once in the constructor, so each instance carries its own brushes.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xact.Models;

namespace Xact.Themes
{
    internal class DefaultTheme : Theme
    {
        public DefaultTheme()
        {
            this.MainMenuLogo = new BitmapImage(new Uri("pack://application:,,,/Resources/Themes/Default/logo.png"));
            this.MainWindowBackground = new BitmapImage(new Uri("pack://application:,,,/Resources/Themes/Default/background.png"));

            this.MainMenuBackground = new SolidColorBrush(Color.FromRgb(45, 45, 48));
            this.MainMenuGroupTitleForeground = new SolidColorBrush(Color.FromRgb(233, 92, 32));
            this.MainMenuButtonForeground = new SolidColorBrush(Color.FromRgb(153, 149, 147));
            this.MainMenuActiveButtonBackground = new SolidColorBrush(Color.FromRgb(181, 11, 14));
            this.MainMenuActiveButtonForeground = new SolidColorBrush(Color.FromRgb(45, 45, 48));
            this.MainMenuGroupTitleBorder = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            // FindResource throws if the key is missing, and the as cast leaves the font null if
            // the resource is not a FontFamily. Application.Current must exist, so construct
            // themes only inside a running WPF application.
            this.MainMenuActiveButtonFontFamily = System.Windows.Application.Current.FindResource("RobotoBold") as FontFamily;

            this.MeasurementDisplaySecondaryForeground = new SolidColorBrush(Color.FromRgb(20, 101, 255));
            this.MeasurementDisplayPrimaryForeground = new SolidColorBrush(Color.FromRgb(20, 101, 255));
            this.MeasurementDisplayBackground = new SolidColorBrush(Color.FromRgb(45, 45, 48));

            this.GadgetBackground = new SolidColorBrush(Color.FromRgb(234, 224, 213));

            // NONE and PASS share one color here, so an unvalidated value looks the same as a
            // passing one; only FAIL differs.
            this.ValidationForegroundColorNONE = new SolidColorBrush(Color.FromRgb(20, 101, 255));
            this.ValidationForegroundColorPASS = new SolidColorBrush(Color.FromRgb(20, 101, 255));
            this.ValidationForegroundColorFAIL = new SolidColorBrush(Color.FromRgb(255, 101, 20));
            this.ValidationForegroundColorDEFAULT = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        }
    }
}
