/*
 * Builds a modal WPF dialog for a message and returns the answer the user picked. A local helper
 * adds one button per allowed answer. Each button writes its answer into a captured variable and
 * closes the window. ShowDialog blocks until the window closes, and then that variable is
 * returned. It starts as CANCEL, so closing the window by its frame gives CANCEL.
 */
using System.Windows;
using System.Windows.Controls;
using Xact.Properties.StaticText;

namespace Xact.Controls
{
	/// <summary>
	/// Asks the user with a modal window. Closing the window counts as CANCEL.
	/// </summary>
	public static class XactMessageBox
	{
		public static XactMessageBoxResults Show(string message, XactMessageBoxTypes type, XactMessageBoxButtons buttons)
		{
			XactMessageBoxResults result = XactMessageBoxResults.CANCEL;
			// The title is the enum name of the type, and the window sizes itself to its content.
			Window window = new Window()
			{
				Title = type.ToString(),
				SizeToContent = SizeToContent.WidthAndHeight,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};
			StackPanel buttonPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

			void AddButton(string text, XactMessageBoxResults buttonResult)
			{
				Button button = new Button() { Content = text, MinWidth = 80, Margin = new Thickness(5) };
				// The lambda captures both result and window. Setting result before Close matters,
				// because ShowDialog returns as soon as the window closes and Show reads result
				// straight after.
				button.Click += (s, e) => { result = buttonResult; window.Close(); };
				buttonPanel.Children.Add(button);
			}

			// OK or Yes/No come first and Cancel last, so YESNOCANCEL gives Yes, No, Cancel. A
			// buttons value matching none of the four names adds no button, which leaves only the
			// frame's close box, giving CANCEL.
			if (buttons == XactMessageBoxButtons.OK || buttons == XactMessageBoxButtons.OKCANCEL)
				AddButton(StaticText.XactMessageBoxOk, XactMessageBoxResults.OK);
			if (buttons == XactMessageBoxButtons.YESNO || buttons == XactMessageBoxButtons.YESNOCANCEL)
			{
				AddButton(StaticText.XactMessageBoxYes, XactMessageBoxResults.YES);
				AddButton(StaticText.XactMessageBoxNo, XactMessageBoxResults.NO);
			}
			if (buttons == XactMessageBoxButtons.OKCANCEL || buttons == XactMessageBoxButtons.YESNOCANCEL)
				AddButton(StaticText.XactMessageBoxCancel, XactMessageBoxResults.CANCEL);

			StackPanel panel = new StackPanel() { Margin = new Thickness(10) };
			panel.Children.Add(new TextBlock() { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, Margin = new Thickness(5) });
			panel.Children.Add(buttonPanel);
			window.Content = panel;
			// An owner is set only when a main window exists, is not this dialog, and is visible;
			// otherwise the dialog is shown without an owner.
			if (Application.Current?.MainWindow is Window owner && owner != window && owner.IsVisible)
				window.Owner = owner;
			window.ShowDialog();
			return result;
		}
	}
}
