using System;
using System.Windows;

using Xact.Models;
using Xact.Services;
using Xact.Cameras;
using Xact.Calculations;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for KnoopCalibrationView.xaml
    /// </summary>
    public partial class KnoopCalibrationView : Window
    {
        /// <summary>
        /// The record is always created as a Knoop block calibration; only its measured fields
        /// are filled in on save.
        /// </summary>
        public Calibration CalibrationRecord { get; } = new Calibration() { CalibrationMethod = CalibrationMethods.KNOOP_BLOCK };

        public KnoopDimentionFromHardnessAndLoad Calculator { get; } = new KnoopDimentionFromHardnessAndLoad();

        public KnoopCalibrationView()
        {
            this.DataContext = this;

            InitializeComponent();
        }

        /// <summary>
        /// The saved calibration pairs the long diagonal expected for the block's hardness and the
        /// chosen load with the length measured on screen, at the current source image width.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved until an objective and a load are chosen: the load names the
            // calibration, and one without an objective breaks every later FindCalibration.
            if (ObjectiveComboBox.SelectedItem == null || TestLoadsComboBox.SelectedItem == null)
                return;
            CalibrationRecord.SourceResolutionWidth = MeasurementCanvas.SourceImageWidth;
            CalibrationRecord.UnitRealLength = Calculator.Dimention;
            CalibrationRecord.UnitMeasuredLength = MeasurementCanvas.MeasuredAverage;
            CalibrationRecord.Objective = ObjectiveComboBox.SelectedItem as Objective;
            // The key KnoopCalibrationProvider looks up, e.g. "HK 0.5".
            var testLoad = TestLoadsComboBox.SelectedItem as TestLoad;
            CalibrationRecord.ParameterString = $"HK {testLoad.Load}";

            ServiceFactory.CalibrationService.Save(CalibrationRecord);

            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This runs every time the window gains focus, so the bus and the camera are set to
        /// Knoop again after another window has changed them.
        /// </summary>
        private void _this_Activated(object? sender, EventArgs e)
        {
            XactMBus.Publisher.PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique.KNOOP);
            CameraFactory.Instance.MainCamera.IsRunning = true;
        }
    }
}
