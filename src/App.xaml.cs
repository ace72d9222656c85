using System.Windows;

namespace Xact
{
    /// <summary>
    /// The start: the data folders first, as the database, the config file and the state files
    /// live in them.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            XactFiles.InitializeFolders();
        }
    }
}
