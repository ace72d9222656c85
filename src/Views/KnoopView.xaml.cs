/*
 * Hosts Knoop measurement: an automatic indent finder locates an indent in the canvas image, and
 * the view snaps the four reticle lines to it before switching the canvas into measurement mode.
 * Activation announces Knoop as the active technique, starts the main camera, invalidates the
 * calibration provider and ties the session's idle flag to the finder's idle state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AppView;
using Xact.Cameras;
using Xact.Calculations;
using Xact.Models;
using System.Windows.Controls.Primitives;
using System.IO;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for KnoopView.xaml
    /// </summary>
    public partial class KnoopView : UserControl, IXactMasterView
    {
        public XactCvIndentFinder IndentFinder { get; } = new XactCvIndentFinder(XactCvIndentType.KNOOP);
        public KnoopCalibrationProvider KnoopCalibrationProvider { get; } = new KnoopCalibrationProvider();

        public KnoopView()
        {
            IndentFinder.IndentFound += IndentFinder_IndentFound;
            DataContext = this;
            InitializeComponent();
        }

        /// <summary>
        /// Places the reticles on the bounding box of the four reported corners. With X values 10,
        /// 50, 30 and 30, the left line goes to 10 and the right line to 50; the Y values set the
        /// top and bottom lines the same way.
        /// </summary>
        private void IndentFinder_IndentFound(object? sender, XactCvIndentFinder.IndentFoundArgs e)
        {
            MeasurementCanvas.LeftReticleLine.Position = Min(new double[] { e.X1, e.X2, e.X3, e.X4 });
            MeasurementCanvas.TopReticleLine.Position = Min(new double[] { e.Y1, e.Y2, e.Y3, e.Y4 });
            MeasurementCanvas.RightReticleLine.Position = Max(new double[] { e.X1, e.X2, e.X3, e.X4 });
            MeasurementCanvas.BottomReticleLine.Position = Max(new double[] { e.Y1, e.Y2, e.Y3, e.Y4 });


            MeasurementCanvas.IsInMeasurementMode = true;
        }

        /// <summary>
        /// Returns double.MaxValue for an empty array; Max returns double.MinValue in the same
        /// case.
        /// </summary>
        static double Min(double[] numbers)
        {
            double result = double.MaxValue;
            foreach(double item in numbers)
            {
                if(item<result)
                {
                    result = item;
                }
            }
            return result;
        }

        static double Max(double[] numbers)
        {
            double result = double.MinValue;
            foreach (double item in numbers)
            {
                if (item > result)
                {
                    result = item;
                }
            }
            return result;
        }

        public virtual void Activate()
        {
            XactMBus.Publisher.PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique.KNOOP);

            CameraFactory.Instance.MainCamera.IsRunning = true;
            KnoopCalibrationProvider.Invalidate();
            // While the finder is busy the session is not idle. Each activation sets this binding
            // again, replacing any earlier binding on Session.IsAppIdleProperty.
            Binding binding = new Binding("IsAppIdle")
            {
                Source = IndentFinder,
                Path = new PropertyPath(XactCvIndentFinder.IsIdleProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(Session.CurrentSession, Session.IsAppIdleProperty, binding);
        }

        private void AutomaticMeasurementButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs detection on the canvas's current visual; results come back through IndentFound
            // rather than as a return value.
            IndentFinder.FindIndent(MeasurementCanvas.Visual);
        }
    }
}
