/*
 * Theme choices, with Default as the zero value.
 */
namespace Xact
{
	public enum XactThemes
	{
		Default,
		TORSATRA,
		TELROLIX,
		UTS
	}
}
