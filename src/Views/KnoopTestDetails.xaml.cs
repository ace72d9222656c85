/*
 * Shows the Knoop hardness for one indent and packages it as a test sample. Bindings built in code
 * chain the values together: the measurement canvas's RealAverage feeds the calculator's
 * Dimention, the selected test load feeds its Load, and the calculator's Hardness flows one way
 * into Result and into the band validator's Value. The validator's low and high limits follow the
 * test limit provider. The chosen load index is stored as JSON in a state file, restored when the
 * control loads, and rewritten on each later selection change, while NewSample snapshots the
 * current values and reticle geometry.
 */
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Xact.Calculations;
using Xact.Controls;
using Xact.Models;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for KnoopTestDetails.xaml
    /// </summary>
    public partial class KnoopTestDetails : UserControl, ITestSampleProvider
    {
        /// <summary>
        /// Stays false until LoadState has run, so SaveState ignores selection changes raised while
        /// the control is being built or while the saved index is being restored. Without it, those
        /// changes would overwrite the file with a passing index.
        /// </summary>
        bool StateLoaded = false;

        /// <summary>
        /// Holds the validator that checks the computed hardness; the constructor creates it once,
        /// before the XAML is loaded.
        /// </summary>
        public static readonly DependencyProperty ValueVaidatorProperty = DependencyProperty.Register("ValueVaidator", typeof(BandValidator<double>), typeof(KnoopTestDetails), new PropertyMetadata());
        /// <summary>
        /// Assigning any of these three providers runs a callback that binds parts of this control
        /// to the newly assigned object.
        /// </summary>
        public static readonly DependencyProperty KnoopCalibrationProviderProperty = DependencyProperty.Register(nameof(KnoopCalibrationProvider), typeof(KnoopCalibrationProvider), typeof(KnoopTestDetails), new PropertyMetadata(OnKnoopCalibrationProviderChanged));
        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register(nameof(Result), typeof(double), typeof(KnoopTestDetails), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TestLimitProviderProperty = DependencyProperty.Register(nameof(TestLimitProvider), typeof(XactTestLimitProvider), typeof(KnoopTestDetails), new PropertyMetadata(OnTestLimitProviderChanged));
        public static readonly DependencyProperty MeasurementCanvasProperty = DependencyProperty.Register(nameof(MeasurementCanvas), typeof(XactMeasurementCanvas), typeof(KnoopTestDetails), new PropertyMetadata(OnMeasurementCanvasChanged));

        /// <summary>
        /// Writes the load combo box index to the state file, replacing whatever it held. Any
        /// serialization or I/O failure is swallowed, so a selection change never throws from here.
        /// </summary>
        private void SaveState()
        {
            if (!StateLoaded) return;
            try
            {
                KnoopTestDetailsState state = new KnoopTestDetailsState();

                // The index is stored under TestMethodsComboBoxSelectedIndex but comes from the
                // load combo box, and LoadState writes it back into that same combo box.
                state.TestMethodsComboBoxSelectedIndex = TestLoadsComboBox.SelectedIndex;

                string file = XactFiles.StateFile("KnoopTestDetails.state.json");
                var stateJson = JsonSerializer.Serialize(state);
                using (StreamWriter stateWriter = new StreamWriter(file))
                {
                    stateWriter.Write(stateJson);
                }
            }
            catch { }
        }

        /// <summary>
        /// A missing file, invalid JSON or a null deserialized state all end in the empty catch,
        /// which leaves the selection set by XAML. Setting SelectedIndex raises SelectionChanged,
        /// but SaveState returns early because StateLoaded is still false at that point.
        /// </summary>
        private void LoadState()
        {
            try
            {
                string file = XactFiles.StateFile("KnoopTestDetails.state.json");
                using (StreamReader stateReader = new StreamReader(file))
                {
                    var stateJson = stateReader.ReadToEnd();
                    KnoopTestDetailsState? state = JsonSerializer.Deserialize<KnoopTestDetailsState>(stateJson);
                    TestLoadsComboBox.SelectedIndex = state.TestMethodsComboBoxSelectedIndex;
                }
            }
            catch { }

            // Set whether or not the restore succeeded, so the user's later selections are saved
            // even when no state file existed yet.
            StateLoaded = true;
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            LoadState();
        }

        public KnoopHardnessFromDimentionAndLoad Calculator { get; } = new KnoopHardnessFromDimentionAndLoad();
        public BandValidator<double> ValueValidator
        {
            get => (BandValidator<double>)GetValue(ValueVaidatorProperty);
            set => SetValue(ValueVaidatorProperty, value);
        }

        /// <summary>
        /// Binds the new calibration provider's Load one way to the combo box's selected item, so
        /// calibration follows the same load as the calculator. The Path assignment replaces the
        /// path string given to the Binding constructor.
        /// </summary>
        static void OnKnoopCalibrationProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KnoopTestDetails knoopTestDetails = d as KnoopTestDetails;
            Binding binding = new Binding("Load")
            {
                Source = knoopTestDetails.TestLoadsComboBox,
                Path = new PropertyPath(Selector.SelectedItemProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(knoopTestDetails.KnoopCalibrationProvider, KnoopCalibrationProvider.LoadProperty, binding);
        }

        public KnoopCalibrationProvider KnoopCalibrationProvider
        {
            get => (KnoopCalibrationProvider)GetValue(KnoopCalibrationProviderProperty);
            set => SetValue(KnoopCalibrationProviderProperty, value);
        }

        public double Result
        {
            get => (double)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        /// <summary>
        /// Binds the validator's low and high limits one way to the new limit provider, so the
        /// accepted band moves whenever the provider's limits change. This needs ValueValidator to
        /// exist already, which the constructor ensures before XAML can assign a provider.
        /// </summary>
        static void OnTestLimitProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KnoopTestDetails knoopTestDetails = d as KnoopTestDetails;
            Binding binding = new Binding("LowLimit")
            {
                Source = knoopTestDetails.TestLimitProvider,
                Path = new PropertyPath(XactTestLimitProvider.LowLimitProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(knoopTestDetails.ValueValidator, BandValidator<double>.LowLimitProperty, binding);
            binding = new Binding("HighLimit")
            {
                Source = knoopTestDetails.TestLimitProvider,
                Path = new PropertyPath(XactTestLimitProvider.HighLimitProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(knoopTestDetails.ValueValidator, BandValidator<double>.HighLimitProperty, binding);
        }

        public XactTestLimitProvider TestLimitProvider
        {
            get => (XactTestLimitProvider)GetValue(TestLimitProviderProperty);
            set => SetValue(TestLimitProviderProperty, value);
        }

        /// <summary>
        /// Binds the calculator's Dimention to the canvas's RealAverage, so each change in the
        /// measured average recomputes hardness.
        /// </summary>
        static void OnMeasurementCanvasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KnoopTestDetails knoopTestDetails = d as KnoopTestDetails;
            Binding binding = new Binding("Dimention")
            {
                Source = knoopTestDetails.MeasurementCanvas,
                Path = new PropertyPath(XactMeasurementCanvas.RealAverageProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(knoopTestDetails.Calculator, KnoopHardnessFromDimentionAndLoad.DimentionProperty, binding);
        }

        public XactMeasurementCanvas MeasurementCanvas
        {
            get => (XactMeasurementCanvas)GetValue(MeasurementCanvasProperty);
            set => SetValue(MeasurementCanvasProperty, value);
        }

        public KnoopTestDetails()
        {
            // The validator is created and DataContext is set before InitializeComponent. XAML
            // bindings then resolve against this control, and the change callbacks that XAML
            // triggers find a validator to bind to.
            ValueValidator = new BandValidator<double>();
            DataContext = this;
            InitializeComponent();
            // These bindings complete the chain: the selected load goes into the calculator, and
            // the calculated hardness goes into both Result and the validator's Value.
            Binding binding;
            binding = new Binding("Load")
            {
                Source = TestLoadsComboBox,
                Path = new PropertyPath(Selector.SelectedItemProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(Calculator, KnoopHardnessFromDimentionAndLoad.LoadProperty, binding);
            binding = new Binding("Result")
            {
                Source = Calculator,
                Path = new PropertyPath(KnoopHardnessFromDimentionAndLoad.HardnessProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(this, ResultProperty, binding);
            binding = new Binding("Value")
            {
                Source = Calculator,
                Path = new PropertyPath(KnoopHardnessFromDimentionAndLoad.HardnessProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(ValueValidator, XactValidator<double>.ValueProperty, binding);
        }

        /// <summary>
        /// Copies the current measurement into a new sample. MeasurementCanvas must be assigned
        /// first, and Load is null when the selected item is not a TestLoad.
        /// </summary>
        public TestSample NewSample()
        {
            SingleDimensionSample sample = new SingleDimensionSample();
            // Read directly from the calculator; this is the same value that Result mirrors
            // through its binding.
            sample.Result = Calculator.Hardness;
            sample.Load = TestLoadsComboBox.SelectedItem as TestLoad;
            sample.Dimention = MeasurementCanvas.RealAverage;
            sample.Visual = MeasurementCanvas.Visual;
            sample.ValidationResult = ValueValidator.Result;
            sample.ReticleLeftPosition = MeasurementCanvas.LeftReticleLine.Position;
            sample.ReticleTopPosition = MeasurementCanvas.TopReticleLine.Position;
            sample.ReticleRightPosition = MeasurementCanvas.RightReticleLine.Position;
            sample.ReticleBottomPosition = MeasurementCanvas.BottomReticleLine.Position;
            sample.VisualRotationAngle = MeasurementCanvas.VisualRotationAngle;
            sample.VisualRotationOrigin = MeasurementCanvas.VisualRotationOrigin;

            return sample;
        }

        /// <summary>
        /// Each selection change saves the index, but changes made before LoadState finishes are
        /// ignored by SaveState.
        /// </summary>
        private void TestLoadsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SaveState();
        }

        public class KnoopTestDetailsState
        {
            public int TestMethodsComboBoxSelectedIndex { get; set; }
        }
    }
}
