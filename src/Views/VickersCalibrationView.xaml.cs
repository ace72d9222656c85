/*
 * Calibrates the Vickers measurement against a reference block. An indent on the camera image is
 * bracketed by reticle lines, either by hand or by the automatic indent finder. The window then
 * records the measured diagonal next to the real diagonal that the calculator derives from the
 * selected load, and Save writes one Calibration through the calibration service and closes the
 * window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Xact.Models;
using Xact.Services;
using Xact.Cameras;
using Xact.Controls;
using Xact.Calculations;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for VickersCalibrationView.xaml
    /// </summary>
    public partial class VickersCalibrationView : Window
    {
        public Calibration CalibrationRecord { get; } = new Calibration() { CalibrationMethod = CalibrationMethods.VICKERS_BLOCK };

        public VickersDimentionFromHardnessAndLoad Calculator { get; } = new VickersDimentionFromHardnessAndLoad();

        public XactCvIndentFinder IndentFinder { get; } = new XactCvIndentFinder(XactCvIndentType.VICKERS);

        public VickersCalibrationView()
        {
            IndentFinder.IndentFound += IndentFinder_IndentFound;

            // Set before InitializeComponent so bindings declared in the XAML resolve against this
            // window's properties from the start.
            this.DataContext = this;

            InitializeComponent();

            // Done after InitializeComponent because TestLoadsComboBox exists only once the XAML
            // is loaded; the binding is two-way, so setting the calculator's Load also changes the
            // selection.
            BindingOperations.SetBinding(Calculator, VickersDimentionFromHardnessAndLoad.LoadProperty, new Binding("Load")
            {
                Source = TestLoadsComboBox,
                Path = new PropertyPath(ComboBox.SelectedItemProperty),
                Mode = BindingMode.TwoWay
            });
        }

        private void IndentFinder_IndentFound(object? sender, XactCvIndentFinder.IndentFoundArgs e)
        {
            // Reticles bracket the bounding box of the four corner points, pushed 5 units outward;
            // for X values 10, 40, 25, 30 the left line goes to 5 and the right line to 45.
            MeasurementCanvas.LeftReticleLine.Position = new double[] { e.X1, e.X2, e.X3, e.X4 }.Min() - 5.0;
            MeasurementCanvas.TopReticleLine.Position = new double[] { e.Y1, e.Y2, e.Y3, e.Y4 }.Min() - 5.0;
            MeasurementCanvas.RightReticleLine.Position = new double[] { e.X1, e.X2, e.X3, e.X4 }.Max() + 5.0; ;
            MeasurementCanvas.BottomReticleLine.Position = new double[] { e.Y1, e.Y2, e.Y3, e.Y4 }.Max() + 5.0; ;
            MeasurementCanvas.IsInMeasurementMode = true;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved until an objective and a load are chosen: the load names the
            // calibration, and one without an objective breaks every later FindCalibration.
            if (ObjectiveComboBox.SelectedItem == null || TestLoadsComboBox.SelectedItem == null)
                return;
            CalibrationRecord.SourceResolutionWidth = MeasurementCanvas.SourceImageWidth;
            // Stores the real diagonal from the calculator beside the diagonal measured on the
            // canvas, together with the source image width they were measured at.
            CalibrationRecord.UnitRealLength = Calculator.Dimention;
            CalibrationRecord.UnitMeasuredLength = MeasurementCanvas.MeasuredAverage;
            CalibrationRecord.Objective = ObjectiveComboBox.SelectedItem as Objective;
            var testLoad = TestLoadsComboBox.SelectedItem as TestLoad;
            // The load's value follows "HV ", so a load of 10 gives "HV 10".
            CalibrationRecord.ParameterString = $"HV {testLoad.Load}";

            ServiceFactory.CalibrationService.Save(CalibrationRecord);

            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void _this_Activated(object? sender, EventArgs e)
        {
            // Runs every time the window becomes active, so returning to it announces the Vickers
            // technique again and sets the camera running.
            XactMBus.Publisher.PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique.VICKERS);
            CameraFactory.Instance.MainCamera.IsRunning = true;
        }

        private void AutomaticMeasurementButton_Click(object sender, RoutedEventArgs e)
        {
            this.IndentFinder.FindIndent(MeasurementCanvas.Visual);
        }
    }
}
