/*
 * Creates the theme chosen by XactConfigManager.Theme on first read and caches it, so later
 * setting changes do not replace it.
 */
namespace Xact.Themes
{
	public class ThemeFactory
	{
		private static Theme theme;

		public static Theme CurrentTheme
		{
			get
			{
				return theme ?? (
					theme = XactConfigManager.Theme switch
					{
						XactThemes.Default => new DefaultTheme(),
						XactThemes.TORSATRA => new TORSATRATheme(),
						XactThemes.UTS => new UnitedTheme()
					}
				);
			}
		}

		private ThemeFactory()
		{

		}
	}
}
