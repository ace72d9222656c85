using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Xact.Views
{
    /// <summary>
    /// Lists every log line of the program. It registers itself as an appender when built; lines
    /// from other threads reach the list through its dispatcher. Closing only hides it, since the
    /// session keeps one instance.
    /// </summary>
    public partial class DiagView : Window, XactDiag.IAppender
    {
        public ObservableCollection<XactDiag.LogMessage> Messages { get; } = new ObservableCollection<XactDiag.LogMessage>();

        public DiagView()
        {
            Resources.Add("LogLevelToBrush", new XactDiag.LogLevelToBrushConverter());
            // Log lines carry UTC times; the list shows local ones.
            Resources.Add("UtcToLocal", new Converters.UtcToLocalConverter());
            InitializeComponent();
            XactDiag.Appender.Appenders.Add(this);
        }

        public void Append(XactDiag.LogMessage message)
        {
            if (Dispatcher.CheckAccess())
                Messages.Add(message);
            else
                Dispatcher.BeginInvoke(() => Messages.Add(message));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
