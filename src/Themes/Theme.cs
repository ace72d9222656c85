/*
 * Holds the images, brushes and font that the UI draws with, each as a WPF dependency property so
 * that bindings see value changes. Concrete subclasses fill the values in their constructors, and
 * ThemeFactory supplies the single instance the program uses. Every registration passes no
 * metadata, so an unset property reads as null and no change callback runs.
 */
using Xact.Themes;
using System.Windows;
using System.Windows.Media;

namespace Xact.Themes
{
	public abstract class Theme : DependencyObject
	{
		/// <summary>
		/// The registered name must match the CLR wrapper name below, because bindings resolve the
		/// property by this string.
		/// </summary>
		public static readonly DependencyProperty MainMenuLogoProperty =
			DependencyProperty.Register("MainMenuLogo", typeof(ImageSource), typeof(Theme));

		/// <summary>
		/// This is typed ImageSource, not Brush, so it cannot be bound directly where a Brush is
		/// expected.
		/// </summary>
		public static readonly DependencyProperty MainWindowBackgroundProperty =
			DependencyProperty.Register("MainWindowBackground", typeof(ImageSource), typeof(Theme));

		public static readonly DependencyProperty MainMenuBackgroundProperty =
			DependencyProperty.Register("MainMenuBackground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty MainMenuGroupTitleForegroundProperty =
			DependencyProperty.Register("MainMenuGroupTitleForeground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty MainMenuButtonForegroundProperty =
			DependencyProperty.Register("MainMenuButtonForeground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty MainMenuActiveButtonBackgroundProperty =
			DependencyProperty.Register("MainMenuActiveButtonBackground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty MainMenuActiveButtonForegroundProperty =
			DependencyProperty.Register("MainMenuActiveButtonForeground", typeof(Brush), typeof(Theme));

		/// <summary>
		/// The only FontFamily among the properties; subclasses may fill it from application
		/// resources, and a lookup miss leaves it null.
		/// </summary>
		public static readonly DependencyProperty MainMenuActiveButtonFontFamilyProperty =
			DependencyProperty.Register("MainMenuActiveButtonFontFamily", typeof(FontFamily), typeof(Theme));

		public static readonly DependencyProperty MainMenuGroupTitleBorderProperty =
			DependencyProperty.Register("MainMenuGroupTitleBorder", typeof(Brush), typeof(Theme));

		/// <summary>
		/// Primary and secondary foregrounds are separate properties, so a theme can give each its
		/// own colour.
		/// </summary>
		public static readonly DependencyProperty MeasurementDisplaySecondaryForegroundProperty =
			DependencyProperty.Register("MeasurementDisplaySecondaryForeground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty MeasurementDisplayPrimaryForegroundProperty =
			DependencyProperty.Register("MeasurementDisplayPrimaryForeground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty GadgetBackgroundProperty =
			DependencyProperty.Register("GadgetBackground", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty MeasurementDisplayBackgroundProperty =
			DependencyProperty.Register("MeasurementDisplayBackground", typeof(Brush), typeof(Theme));

		/// <summary>
		/// The four validation brushes are independent, and a theme may give two of them the same
		/// colour.
		/// </summary>
		public static readonly DependencyProperty ValidationForegroundColorPASSProperty =
			DependencyProperty.Register("ValidationForegroundColorPASS", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty ValidationForegroundColorFAILProperty =
			DependencyProperty.Register("ValidationForegroundColorFAIL", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty ValidationForegroundColorDEFAULTProperty =
			DependencyProperty.Register("ValidationForegroundColorDEFAULT", typeof(Brush), typeof(Theme));

		public static readonly DependencyProperty ValidationForegroundColorNONEProperty =
			DependencyProperty.Register("ValidationForegroundColorNONE", typeof(Brush), typeof(Theme));

		/// <summary>
		/// Each wrapper only forwards to GetValue and SetValue; WPF bindings and styles call those
		/// methods directly, so logic added to a wrapper would not run for them.
		/// </summary>
		public ImageSource MainMenuLogo
		{
			// GetValue returns object, so the cast is needed; an unset property stays null through
			// the cast.
			get { return (ImageSource)GetValue(MainMenuLogoProperty); }
			// A DependencyObject can only be used on the thread that created it, so values must be
			// set on that thread.
			set { SetValue(MainMenuLogoProperty, value); }
		}
		public ImageSource MainWindowBackground
		{
			get { return (ImageSource)GetValue(MainWindowBackgroundProperty); }
			set { SetValue(MainWindowBackgroundProperty, value); }
		}

		/// <summary>
		/// Brush properties accept any brush type, not only solid colours.
		/// </summary>
		public Brush MainMenuBackground
		{
			get { return (Brush)GetValue(MainMenuBackgroundProperty); }
			set { SetValue(MainMenuBackgroundProperty, value); }
		}

		public Brush MainMenuGroupTitleForeground
		{
			get { return (Brush)GetValue(MainMenuGroupTitleForegroundProperty); }
			set { SetValue(MainMenuGroupTitleForegroundProperty, value); }
		}

		public Brush MainMenuButtonForeground
		{
			get { return (Brush)GetValue(MainMenuButtonForegroundProperty); }
			set { SetValue(MainMenuButtonForegroundProperty, value); }
		}

		public Brush MainMenuActiveButtonBackground
		{
			get { return (Brush)GetValue(MainMenuActiveButtonBackgroundProperty); }
			set { SetValue(MainMenuActiveButtonBackgroundProperty, value); }
		}

		public Brush MainMenuActiveButtonForeground
		{
			get { return (Brush)GetValue(MainMenuActiveButtonForegroundProperty); }
			set { SetValue(MainMenuActiveButtonForegroundProperty, value); }
		}

		/// <summary>
		/// A null font family left by a subclass reads back as null here.
		/// </summary>
		public FontFamily MainMenuActiveButtonFontFamily
		{
			get { return (FontFamily)GetValue(MainMenuActiveButtonFontFamilyProperty); }
			set { SetValue(MainMenuActiveButtonFontFamilyProperty, value); }
		}

		public Brush MainMenuGroupTitleBorder
		{
			get { return (Brush)GetValue(MainMenuGroupTitleBorderProperty); }
			set { SetValue(MainMenuGroupTitleBorderProperty, value); }
		}

		/// <summary>
		/// Setting a brush here replaces the value for every binding to this theme instance.
		/// </summary>
		public Brush MeasurementDisplaySecondaryForeground
		{
			get { return (Brush)GetValue(MeasurementDisplaySecondaryForegroundProperty); }
			set { SetValue(MeasurementDisplaySecondaryForegroundProperty, value); }
		}

		public Brush MeasurementDisplayPrimaryForeground
		{
			get { return (Brush)GetValue(MeasurementDisplayPrimaryForegroundProperty); }
			set { SetValue(MeasurementDisplayPrimaryForegroundProperty, value); }
		}

		/// <summary>
		/// The gadget background is separate from the measurement display background, so the two
		/// can differ.
		/// </summary>
		public Brush GadgetBackground
		{
			get { return (Brush)GetValue(GadgetBackgroundProperty); }
			set { SetValue(GadgetBackgroundProperty, value); }
		}

		public Brush MeasurementDisplayBackground
		{
			get { return (Brush)GetValue(MeasurementDisplayBackgroundProperty); }
			set { SetValue(MeasurementDisplayBackgroundProperty, value); }
		}

		/// <summary>
		/// The PASS, FAIL, DEFAULT and NONE brushes are read separately; nothing here derives one
		/// from another.
		/// </summary>
		public Brush ValidationForegroundColorPASS
		{
			get { return (Brush)GetValue(ValidationForegroundColorPASSProperty); }
			set { SetValue(ValidationForegroundColorPASSProperty, value); }
		}

		public Brush ValidationForegroundColorFAIL
		{
			get { return (Brush)GetValue(ValidationForegroundColorFAILProperty); }
			set { SetValue(ValidationForegroundColorFAILProperty, value); }
		}

		public Brush ValidationForegroundColorDEFAULT
		{
			get { return (Brush)GetValue(ValidationForegroundColorDEFAULTProperty); }
			set { SetValue(ValidationForegroundColorDEFAULTProperty, value); }
		}

		public Brush ValidationForegroundColorNONE
		{
			get { return (Brush)GetValue(ValidationForegroundColorNONEProperty); }
			set { SetValue(ValidationForegroundColorNONEProperty, value); }
		}
	}
}
