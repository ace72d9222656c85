/*
 * Selects which configuration file and processor argument the indent finder uses.
 */
namespace Xact.Calculations
{
	public enum XactCvIndentType
	{
		VICKERS,
		KNOOP
	}
}
