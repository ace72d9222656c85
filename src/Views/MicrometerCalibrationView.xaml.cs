using System;
using System.Windows;

using Xact.Models;
using Xact.Services;
using Xact.Cameras;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for MicrometerCalibrationView.xaml
    /// </summary>
    public partial class MicrometerCalibrationView : Window
    {
        /// <summary>
        /// The real length is entered by the user straight into the record; the measured fields
        /// are filled in on save.
        /// </summary>
        public Calibration CalibrationRecord { get; } = new Calibration() { CalibrationMethod = CalibrationMethods.MICROMETER };

        public MicrometerCalibrationView()
        {
            this.DataContext = this;

            InitializeComponent();
        }

        /// <summary>
        /// The saved calibration pairs the real length entered with the length measured on screen,
        /// at the current source image width.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved until an objective is chosen: a calibration without one breaks
            // every later FindCalibration.
            if (ObjectiveComboBox.SelectedItem == null)
                return;
            CalibrationRecord.SourceResolutionWidth = MeasurementCanvas.SourceImageWidth;
            CalibrationRecord.UnitMeasuredLength = MeasurementCanvas.MeasuredAverage;
            CalibrationRecord.Objective = ObjectiveComboBox.SelectedItem as Objective;

            ServiceFactory.CalibrationService.Save(CalibrationRecord);

            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A micrometer scale is no indent, so no measurement technique is published; the camera
        /// is turned on again after another window has stopped it.
        /// </summary>
        private void _this_Activated(object? sender, EventArgs e)
        {
            CameraFactory.Instance.MainCamera.IsRunning = true;
        }
    }
}
