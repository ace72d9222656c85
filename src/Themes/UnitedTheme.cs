/*
 * Fills every Theme property in its constructor: two images from pack URIs, solid colour brushes,
 * and a font taken from application resources.
 */
using Xact.Themes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Xact.Themes
{
	internal class UnitedTheme : Theme
	{

		public UnitedTheme()
		{
			// Pack URIs resolve against resources compiled into the application, so these image
			// files must be included as resources.
			MainMenuLogo = new BitmapImage(new Uri("pack://application:,,,/Resources/Themes/United/logo.png"));
			MainWindowBackground = new BitmapImage(new Uri("pack://application:,,,/Resources/Themes/United/background.png"));
			// The menu, the measurement display background and the active-button text all use the
			// same dark colour (45, 45, 48).
			MainMenuBackground = new SolidColorBrush(Color.FromRgb(45, 45, 48));
			MainMenuGroupTitleForeground = new SolidColorBrush(Color.FromRgb(97, 183, 235));
			MainMenuButtonForeground = new SolidColorBrush(Color.FromRgb(153, 149, 147));
			// The active-button background reuses the group-title blue (97, 183, 235), which also
			// serves as the secondary measurement foreground.
			MainMenuActiveButtonBackground = new SolidColorBrush(Color.FromRgb(97, 183, 235));
			MainMenuActiveButtonForeground = new SolidColorBrush(Color.FromRgb(45, 45, 48));
			MainMenuGroupTitleBorder = new SolidColorBrush(Color.FromRgb(30, 30, 30));
			// FindResource throws if the key is missing, and `as` yields null when the resource
			// exists but is not a FontFamily.
			MainMenuActiveButtonFontFamily = Application.Current.FindResource("RobotoBold") as FontFamily;
			MeasurementDisplaySecondaryForeground = new SolidColorBrush(Color.FromRgb(97, 183, 235));
			MeasurementDisplayPrimaryForeground = new SolidColorBrush(Color.FromRgb(0, 255, 48));
			MeasurementDisplayBackground = new SolidColorBrush(Color.FromRgb(45, 45, 48));
			GadgetBackground = new SolidColorBrush(Color.FromRgb(186, 208, 222));
			// NONE and PASS share the primary measurement green, so the two states look the same
			// on screen.
			ValidationForegroundColorNONE = new SolidColorBrush(Color.FromRgb(0, 255, 48));
			ValidationForegroundColorPASS = new SolidColorBrush(Color.FromRgb(0, 255, 48));
			ValidationForegroundColorFAIL = new SolidColorBrush(Color.FromRgb(255, 0, 48));
			ValidationForegroundColorDEFAULT = new SolidColorBrush(Color.FromRgb(0, 0, 0));
		}
	}
}
