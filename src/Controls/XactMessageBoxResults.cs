/*
 * Answers a message box can return, one for each possible button.
 */
namespace Xact.Controls
{
	public enum XactMessageBoxResults
	{
		OK,
		YES,
		NO,
		CANCEL
	}
}
