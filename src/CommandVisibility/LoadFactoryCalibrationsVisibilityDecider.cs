/*
 * Shows its command only while the saved-settings file factory-calibrations.json exists. The
 * constructor sets the initial state with File.Exists and then starts a FileSystemWatcher whose
 * create and delete events switch CommandVisibility on the UI thread.
 */
using System;
using System.IO;
using System.Windows;

namespace Xact.CommandVisibility
{
    public class LoadFactoryCalibrationsVisibilityDecider : XactCommandVisibilityDecider
    {
        private FileSystemWatcher _fileSystemWatcher { get; } = new FileSystemWatcher();

        public LoadFactoryCalibrationsVisibilityDecider() : base()
        {
            if (File.Exists(XactFiles.SavedSettingFile("factory-calibrations.json")))
                this.CommandVisibility = Visibility.Visible;
            else
                this.CommandVisibility = Visibility.Collapsed;

            _fileSystemWatcher.Path = XactFiles.SavedSettingFile("");
            _fileSystemWatcher.Filter = "factory-calibrations.json";
            _fileSystemWatcher.IncludeSubdirectories = false;
            // The FileName filter reports creation and deletion of the watched name, and Filter
            // limits events to that exact file in the top folder.
            _fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastAccess;

            _fileSystemWatcher.Created += _fileSystemWatcher_Created;
            _fileSystemWatcher.Deleted += _fileSystemWatcher_Deleted;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void _fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (Application.Current != null)
            {
                // Watcher events arrive on a thread-pool thread, so the change is marshalled with
                // Dispatcher.Invoke, which blocks until the UI thread applies it; without an
                // Application the event is ignored.
                Application.Current.Dispatcher.Invoke(
                    new Action(() => { this.CommandVisibility = Visibility.Collapsed; }
                ));
            }

        }

        private void _fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(
                    new Action(() => { this.CommandVisibility = Visibility.Visible; }
                ));
            }
        }
    }
}
