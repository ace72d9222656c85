/*
 * Button sets a message box can offer, from OK alone up to YESNOCANCEL.
 */
namespace Xact.Controls
{
	public enum XactMessageBoxButtons
	{
		OK,
		OKCANCEL,
		YESNO,
		YESNOCANCEL
	}
}
