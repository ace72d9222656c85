/*
 * Backs the calibration list screen: it removes and edits calibrations, opens calibrator windows,
 * and moves calibrations between the calibration service and JSON files. Export handlers wrap one
 * calibration or all of the service's models in a SarializableCalibrationList, serialize it and
 * write it to a chosen or fixed path. Import handlers read such a file back, turn each entry into
 * a Calibration with GenerateCalibration and save it through the service. The factory buttons use
 * the same two routines on one settings file, so one writes exactly the format the other reads.
 * Each click handler that touches a file catches every exception and shows it as an error toast.
 */
using Xact.Controls;
using Xact.Models;
using Xact.Properties.StaticText;
using Xact.Services;
using Microsoft.Win32;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for CalibrationListView.xaml
    /// </summary>
    public partial class CalibrationListView : System.Windows.Controls.UserControl, AppView.IXactMasterView
    {
        public CalibrationListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Remove calibration button click handler
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // The delete runs only on an explicit YES, and any other answer leaves the calibration
            // in place. The target is the Calibration bound to the clicked button, not a selected
            // row.
            if (XactMessageBoxResults.YES == XactMessageBox.Show(StaticText.CalibrationListViewXamlOperationCannotBeUndone, XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNO))
                ServiceFactory.CalibrationService.Delete(((e.Source as Button).DataContext as Calibration)!);
        }

        /// <summary>
        /// Each of the four calibrator handlers first closes the popup that the button carries in
        /// its Tag, then opens its calibrator window with the main window as owner. Show is
        /// modeless, so the handler returns at once and the list stays usable while the calibrator
        /// is open.
        /// </summary>
        private void VickersButton_Click(object sender, RoutedEventArgs e)
        {
            ((sender as Button).Tag as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            var calibratorWindow = new VickersCalibrationView
            {
                Owner = Application.Current.MainWindow
            };
            calibratorWindow.Show();
        }

        private void MicrometerButton_Click(object sender, RoutedEventArgs e)
        {
            ((sender as Button).Tag as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            var calibratorWindow = new MicrometerCalibrationView
            {
                Owner = Application.Current.MainWindow
            };
            calibratorWindow.Show();
        }

        private void KnoopButton_Click(object sender, RoutedEventArgs e)
        {
            ((sender as Button).Tag as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            var calibratorWindow = new KnoopCalibrationView
            {
                Owner = Application.Current.MainWindow
            };
            calibratorWindow.Show();
        }

        private void BrinellButton_Click(object sender, RoutedEventArgs e)
        {
            ((sender as Button).Tag as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            var calibratorWindow = new BrinellCalibrationView
            {
                Owner = Application.Current.MainWindow
            };
            calibratorWindow.Show();
        }
        /// <summary>
        /// Writes the list as JSON to the given path, and StreamWriter replaces any existing file
        /// there. The using block flushes and closes the file even if Write throws. Exceptions are
        /// not handled here; they pass up to the calling click handler.
        /// </summary>
        private void ExportSarializableCalibrationList(SarializableCalibrationList scl, string fileName)
        {
            var serializedCalibrations = JsonSerializer.Serialize<SarializableCalibrationList>(scl);
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.Write(serializedCalibrations);
            }
        }
        private void ExportSarializableCalibrationList(SarializableCalibrationList scl)
        {
            // The dialog offers a default file name, and if the filter text is missing an empty
            // filter is used instead.
            var saveFileDialog = new SaveFileDialog()
            {
                FileName = "ExportedCalibrations.xact_calib",
                Filter = StaticText.CalibrationListViewXamlCalibrationFile ?? "",
                FilterIndex = 0,
                RestoreDirectory = true
            };

            // Nothing is written when the user cancels the dialog.
            if (saveFileDialog.ShowDialog()!.Value)
                ExportSarializableCalibrationList(scl, saveFileDialog.FileName);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A single calibration is still wrapped in a list, so its file has the same shape
                // as an export of all calibrations and the import routine can read it.
                SarializableCalibrationList scl = new();
                scl.SarializableCalibrations.Add(new SarializableCalibration((e.Source as Button).DataContext as Calibration));
                ExportSarializableCalibrationList(scl);
            }
            catch
            {
                XactToast.NewToast(XactToastType.ERROR, StaticText.CalibrationListViewExportFailure);
            }
        }

        /// <summary>
        /// Reads the whole file, deserializes it and saves each entry in file order. Entries are
        /// saved one at a time, so if a later entry fails, the earlier ones stay saved and the
        /// exception reaches the caller.
        /// </summary>
        private void ImportCalibrations(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName))
            {
                var jsonString = reader.ReadToEnd();
                var scl = JsonSerializer.Deserialize<SarializableCalibrationList>(jsonString);
                foreach (var savedState in scl!.SarializableCalibrations)
                    ServiceFactory.CalibrationService.Save(savedState.GenerateCalibration());
            }
        }

        private void ImportCalibrations()
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = StaticText.CalibrationListViewXamlCalibrationFile ?? "",
                FilterIndex = 0,
                RestoreDirectory = true
            };
            // Cancelling the dialog imports nothing and raises no toast.
            if (openFileDialog.ShowDialog()!.Value)
                ImportCalibrations(openFileDialog.FileName);
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ImportCalibrations();
            }
            catch
            {
                XactToast.NewToast(XactToastType.ERROR, StaticText.CalibrationListViewImportFailure);
            }
        }

        private void EditSaveButton_Click(object sender, RoutedEventArgs e)
        {
            var calibration = (sender as Button).DataContext as Calibration;
            // The popup is closed only after Save returns, so if Save throws, the popup stays open
            // with the edits still shown.
            ServiceFactory.CalibrationService.Save(calibration!);
            ((sender as Button).Tag as System.Windows.Controls.Primitives.Popup).IsOpen = false;
        }

        /// <summary>
        /// Builds a new list from every model the service currently holds. With no models it
        /// returns an empty list, which still exports as a valid file.
        /// </summary>
        private SarializableCalibrationList GetAllCalibrations()
        {
            SarializableCalibrationList scl = new();
            foreach (var calibration in ServiceFactory.CalibrationService.Models)
                scl.SarializableCalibrations.Add(new SarializableCalibration(calibration));
            return scl;
        }

        private void ExportAllButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExportSarializableCalibrationList(GetAllCalibrations());
            }
            catch
            {
                XactToast.NewToast(XactToastType.ERROR, StaticText.CalibrationListViewExportFailure);
            }
        }

        private void LoadFactoryCalibrationsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The info toast appears only when the whole import finished without an exception.
                ImportCalibrations(XactFiles.SavedSettingFile("factory-calibrations.json"));
                XactToast.NewToast(XactToastType.INFO, StaticText.CalibrationListViewFactoryCalibrationsLoaded);
            }
            catch
            {
                XactToast.NewToast(XactToastType.ERROR, StaticText.CalibrationListViewImportFailure);
            }
        }

        private void SaveFactoryCalibrationsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Overwrites the factory file with the current calibrations. The load handler
                // imports this same file, so saving and loading use one JSON format.
                ExportSarializableCalibrationList(GetAllCalibrations(),
                    XactFiles.SavedSettingFile("factory-calibrations.json"));
                XactToast.NewToast(XactToastType.INFO, StaticText.CalibrationListViewFactoryCalibrationsSaved);
            }
            catch
            {
                XactToast.NewToast(XactToastType.ERROR, StaticText.CalibrationListViewExportFailure);
            }
        }
    }
}
