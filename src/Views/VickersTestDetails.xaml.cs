/*
 * Provides the detail panel for a Vickers hardness test. It turns the dimension measured on a
 * canvas and the chosen test load into a hardness value, checks that value against a low/high
 * band, and packages the current measurement as a test sample. Most of the wiring is done with
 * bindings set up when dependency properties are assigned. The canvas's real average feeds the
 * calculator's dimension, the load combo box feeds the calculator and the calibration provider,
 * the calculator's hardness feeds Result and the validator, and the limit provider feeds the
 * validator's band. The selected load index is kept between runs in a small JSON state file.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Xact.Models;
using Xact.Calculations;
using Xact.Controls;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for VickersTestDetails.xaml
    /// </summary>
    public partial class VickersTestDetails : UserControl, ITestSampleProvider
    {
        /// <summary>
        /// Shape of the JSON state file. System.Text.Json writes the property name as is, so
        /// renaming it makes older files load with the default index 0.
        /// </summary>
        public class VickersTestDetailsState
        {
            public int TestMethodsComboBoxSelectedIndex { get; set; }
        }

        /// <summary>
        /// Stays false until LoadState has run, so selection changes made while the XAML loads, or
        /// while the saved index is being restored, do not overwrite the file before it has been
        /// read.
        /// </summary>
        private bool StateLoaded = false;
        private void SaveState()
        {
            if (!StateLoaded) return;

            // Any failure to serialize or write is swallowed, so the selection is simply not
            // remembered.
            try
            {
                var state = new VickersTestDetailsState();
                state.TestMethodsComboBoxSelectedIndex = TestLoadsComboBox.SelectedIndex;
                string stateFile = XactFiles.StateFile(@"VickersTestDetails.state.json");
                string jsonString = JsonSerializer.Serialize(state);
                using (StreamWriter outputFile = new StreamWriter(stateFile))
                {
                    outputFile.Write(jsonString);
                }
            }
            catch (Exception e)
            {
            }
        }

        private void LoadState()
        {
            try
            {
                string stateFile = XactFiles.StateFile(@"VickersTestDetails.state.json");
                using (StreamReader reader = new StreamReader(stateFile))
                {
                    var json = reader.ReadToEnd();
                    VickersTestDetailsState state = JsonSerializer.Deserialize<VickersTestDetailsState>(json);
                    // A missing file, malformed JSON, a literal null document or an index the
                    // combo box rejects all end in the catch below, which leaves the selection
                    // unchanged.
                    TestLoadsComboBox.SelectedIndex = state.TestMethodsComboBoxSelectedIndex;
                }
            }
            catch
            {
            }

            // Set even when loading failed, so later selection changes still create the file.
            StateLoaded = true;
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded, after the constructor's bindings exist, so restoring the index also
            // pushes the selected load into the calculator and the calibration provider.
            LoadState();
        }

        public VickersHardnessFromDimentionAndLoad Calculator { get; } = new VickersHardnessFromDimentionAndLoad();

        public BandValidator<double> ValueValidator
        {
            get { return (BandValidator<double>)GetValue(ValueVaidatorProperty); }
            set { SetValue(ValueVaidatorProperty, value); }
        }

        public static readonly DependencyProperty ValueVaidatorProperty =
            DependencyProperty.Register("ValueVaidator", typeof(BandValidator<double>), typeof(VickersTestDetails), new PropertyMetadata());

        public VickersTestDetails()
        {
            // Created before InitializeComponent and before any provider callback, because the
            // dependency property has no default instance and the value and limit bindings target
            // it.
            this.ValueValidator = new BandValidator<double>();

            this.DataContext = this;

            InitializeComponent();

            BindingOperations.SetBinding(Calculator, VickersHardnessFromDimentionAndLoad.LoadProperty, new Binding("Load")
            {
                Source = TestLoadsComboBox,
                Path = new PropertyPath(Selector.SelectedItemProperty),
                Mode = BindingMode.TwoWay
            });

            // Result mirrors the calculator's hardness; because the binding is two-way, writing
            // Result also writes the calculator's Hardness.
            BindingOperations.SetBinding(this, ResultProperty, new Binding("Result")
            {
                Source = Calculator,
                Path = new PropertyPath(VickersHardnessFromDimentionAndLoad.HardnessProperty),
                Mode = BindingMode.TwoWay
            });

            // The validator sees the same hardness, so its Result follows every new measurement or
            // load change.
            BindingOperations.SetBinding(ValueValidator, XactValidator<double>.ValueProperty, new Binding("Value")
            {
                Source = Calculator,
                Path = new PropertyPath(VickersHardnessFromDimentionAndLoad.HardnessProperty),
                Mode = BindingMode.TwoWay
            });
        }

        public static readonly DependencyProperty VickersCalibrationProviderProperty =
            DependencyProperty.Register("VickersCalibrationProvider",
                typeof(VickersCalibrationProvider),
                typeof(VickersTestDetails),
                new PropertyMetadata(OnVickersCalibrationProviderChanged));

        public VickersCalibrationProvider VickersCalibrationProvider
        {
            get { return (VickersCalibrationProvider)GetValue(VickersCalibrationProviderProperty); }
            set { SetValue(VickersCalibrationProviderProperty, value); }
        }

        private static void OnVickersCalibrationProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as VickersTestDetails;
            // Ties the newly assigned provider's load to the combo selection, so calibration
            // lookups follow the chosen load; the binding is made again on each assignment.
            BindingOperations.SetBinding(control.VickersCalibrationProvider, VickersCalibrationProvider.LoadProperty, new Binding("Load")
            {
                Source = control.TestLoadsComboBox,
                Path = new PropertyPath(Selector.SelectedItemProperty),
                Mode = BindingMode.TwoWay
            });
        }

        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result",
                typeof(double),
                typeof(VickersTestDetails),
                new PropertyMetadata(0.0));

        /// <summary>
        /// The calculated Vickers hardness
        /// </summary>
        public double Result
        {
            get { return (double)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        /// <summary>
        /// Persists every selection change once the state has been loaded.
        /// </summary>
        private void TestLoadsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SaveState();
        }

        public static readonly DependencyProperty TestLimitProviderProperty =
            DependencyProperty.Register("TestLimitProvider",
                typeof(XactTestLimitProvider),
                typeof(VickersTestDetails),
                new PropertyMetadata(OnTestLimitProviderChanged));

        public XactTestLimitProvider TestLimitProvider
        {
            get { return (XactTestLimitProvider)GetValue(TestLimitProviderProperty); }
            set { SetValue(TestLimitProviderProperty, value); }
        }

        private static void OnTestLimitProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as VickersTestDetails;

            // Each time a limit provider is assigned, the validator's low and high limits are
            // bound to it, so the band tracks the provider's limits from then on.
            BindingOperations.SetBinding(control.ValueValidator, BandValidator<double>.LowLimitProperty, new Binding("LowLimit")
            {
                Source = control.TestLimitProvider,
                Path = new PropertyPath(XactTestLimitProvider.LowLimitProperty),
                Mode = BindingMode.TwoWay
            });

            BindingOperations.SetBinding(control.ValueValidator, BandValidator<double>.HighLimitProperty, new Binding("HighLimit")
            {
                Source = control.TestLimitProvider,
                Path = new PropertyPath(XactTestLimitProvider.HighLimitProperty),
                Mode = BindingMode.TwoWay
            });
        }

        public static readonly DependencyProperty MeasurementCanvasProperty =
    DependencyProperty.Register("MeasurementCanvas",
        typeof(XactMeasurementCanvas),
        typeof(VickersTestDetails),
        new PropertyMetadata(OnMeasurementCanvasChanged));

        /// <summary>
        /// Render surface for displaying and measuring against captured images
        /// </summary>
        public XactMeasurementCanvas MeasurementCanvas
        {
            get { return (XactMeasurementCanvas)GetValue(MeasurementCanvasProperty); }
            set { SetValue(MeasurementCanvasProperty, value); }
        }

        private static void OnMeasurementCanvasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as VickersTestDetails;

            // Completes the chain from canvas to calculator: whenever the canvas's real average
            // changes, the calculator gets a new dimension, and Result and the validator update
            // through the bindings set in the constructor.
            BindingOperations.SetBinding(control.Calculator, VickersHardnessFromDimentionAndLoad.DimentionProperty, new Binding("Dimention")
            {
                Source = control.MeasurementCanvas,
                Path = new PropertyPath(XactMeasurementCanvas.RealAverageProperty),
                Mode = BindingMode.TwoWay
            });
        }

        /// <summary>
        /// Reads the calculator, canvas, combo box and validator at call time. MeasurementCanvas
        /// must be set first, and Load is null when nothing is selected.
        /// </summary>
        public TestSample NewSample()
        {
            var s = new SingleDimensionSample();
            s.Result = Calculator.Hardness;
            s.Load = TestLoadsComboBox.SelectedItem as TestLoad;
            s.Dimention = MeasurementCanvas.RealAverage;
            s.Visual = MeasurementCanvas.Visual;
            s.ValidationResult = ValueValidator.Result;
            s.ReticleLeftPosition = MeasurementCanvas.LeftReticleLine.Position;
            s.ReticleTopPosition = MeasurementCanvas.TopReticleLine.Position;
            s.ReticleRightPosition = MeasurementCanvas.RightReticleLine.Position;
            s.ReticleBottomPosition = MeasurementCanvas.BottomReticleLine.Position;
            s.VisualRotationAngle = MeasurementCanvas.VisualRotationAngle;
            s.VisualRotationOrigin = MeasurementCanvas.VisualRotationOrigin;
            return s;
        }
    }
}
