using System;
using System.Windows;

using Xact.Models;
using Xact.Services;
using Xact.Cameras;
using Xact.Calculations;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for BrinellCalibrationView.xaml
    /// </summary>
    public partial class BrinellCalibrationView : Window
    {
        /// <summary>
        /// The record is always created as a Brinell block calibration; only its measured fields
        /// are filled in on save.
        /// </summary>
        public Calibration CalibrationRecord { get; } = new Calibration() { CalibrationMethod = CalibrationMethods.BRINELL_BLOCK };

        public BrinellDimentionFromHardnessAndLoadAndIndentor Calculator { get; } = new BrinellDimentionFromHardnessAndLoadAndIndentor();

        public BrinellCalibrationView()
        {
            this.DataContext = this;

            InitializeComponent();
        }

        /// <summary>
        /// The saved calibration pairs the indent diameter expected for the block's hardness and
        /// the chosen test method with the length measured on screen, at the current source image
        /// width.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved until an objective and a test method are chosen: the method names
            // the calibration, and one without an objective breaks every later FindCalibration.
            if (ObjectiveComboBox.SelectedItem == null || TestMethodsComboBox.SelectedItem == null)
                return;
            CalibrationRecord.SourceResolutionWidth = MeasurementCanvas.SourceImageWidth;
            CalibrationRecord.UnitRealLength = Calculator.Dimention;
            CalibrationRecord.UnitMeasuredLength = MeasurementCanvas.MeasuredAverage;
            CalibrationRecord.Objective = ObjectiveComboBox.SelectedItem as Objective;
            // The key BrinellCalibrationProvider looks up, e.g. "HBW 10/3000".
            var testMethod = TestMethodsComboBox.SelectedItem as BrinellTestMethod;
            CalibrationRecord.ParameterString = $"HBW {testMethod.Indentor.Diameter}/{testMethod.Load.Load}";

            ServiceFactory.CalibrationService.Save(CalibrationRecord);

            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This runs every time the window gains focus, so the bus and the camera are set to
        /// Brinell again after another window has changed them.
        /// </summary>
        private void _this_Activated(object? sender, EventArgs e)
        {
            XactMBus.Publisher.PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique.BRINELL);
            CameraFactory.Instance.MainCamera.IsRunning = true;
        }
    }
}
