using System.Collections.ObjectModel;

namespace Xact
{
	/// <summary>
	/// Keeps the toasts until the main window shows them; a toast may be raised before any window
	/// exists. A sticky toast stays until it is dismissed, the others also go by themselves.
	/// </summary>
	public static class XactToast
	{
		public record Toast(XactToastType Type, string Message, bool IsSticky);

		public static ObservableCollection<Toast> Toasts { get; } = new ObservableCollection<Toast>();

		public static void NewToast(XactToastType type, string message, bool isSticky = false)
		{
			Toasts.Add(new Toast(type, message, isSticky));
		}
	}
}
