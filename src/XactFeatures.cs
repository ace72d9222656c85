/*
 * Test method features, with separate AUTOVICKERS, AUTOBRINELL and AUTOKNOOP entries.
 */
namespace Xact
{
	public enum XactFeatures
	{
		ROCKWELL,
		VICKERS,
		AUTOVICKERS,
		BRINELL,
		AUTOBRINELL,
		KNOOP,
		AUTOKNOOP
	}
}
