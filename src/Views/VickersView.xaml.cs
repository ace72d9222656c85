/*
 * Hosts the Vickers measurement screen as a master view. It holds an indent finder that places the
 * canvas reticles around a detected indent, and a calibration provider exposed to the view's
 * bindings. Activate prepares the screen each time it is shown: it announces the technique, sets
 * the camera running, invalidates the calibration provider and ties the application's idle flag to
 * the finder.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Xact.Cameras;
using Xact.Themes;
using Xact.Models;
using Xact.Calculations;
using AppView;
using Xact.Controls;
using System.Windows.Controls.Primitives;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for VickersView.xaml
    /// </summary>
    public partial class VickersView : UserControl, IXactMasterView
    {
        public XactCvIndentFinder IndentFinder { get; } = new XactCvIndentFinder(XactCvIndentType.VICKERS);
        public VickersCalibrationProvider VickersCalibrationProvider { get; } = new VickersCalibrationProvider();

        public VickersView()
        {
            IndentFinder.IndentFound += IndentFinder_IndentFound;

            this.DataContext = this;

            InitializeComponent();
        }

        private void IndentFinder_IndentFound(object? sender, XactCvIndentFinder.IndentFoundArgs e)
        {
            var offset = 0;
            // With offset 0 the reticles sit exactly on the bounding box of the corner points,
            // unlike the 5-unit margin used in the calibration view.
            MeasurementCanvas.LeftReticleLine.Position = new double[] { e.X1, e.X2, e.X3, e.X4 }.Min() - offset;
            MeasurementCanvas.TopReticleLine.Position = new double[] { e.Y1, e.Y2, e.Y3, e.Y4 }.Min() - offset;
            MeasurementCanvas.RightReticleLine.Position = new double[] { e.X1, e.X2, e.X3, e.X4 }.Max() + offset; ;
            MeasurementCanvas.BottomReticleLine.Position = new double[] { e.Y1, e.Y2, e.Y3, e.Y4 }.Max() + offset; ;
            MeasurementCanvas.IsInMeasurementMode = true;
        }

        public virtual void Activate()
        {
            XactMBus.Publisher.PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique.VICKERS);
            CameraFactory.Instance.MainCamera.IsRunning = true;
            VickersCalibrationProvider.Invalidate();
            // SetBinding replaces any binding already on IsAppIdle, so repeated activations do not
            // stack bindings; the session's idle flag then follows IsIdle of this view's finder in
            // both directions.
            BindingOperations.SetBinding(Session.CurrentSession,
                Session.IsAppIdleProperty, new Binding("IsAppIdle")
                {
                    Source = IndentFinder,
                    Path = new PropertyPath(XactCvIndentFinder.IsIdleProperty),
                    Mode = BindingMode.TwoWay
                });
        }

        private void AutomaticMeasurementButton_Click(object sender, RoutedEventArgs e)
        {
            IndentFinder.FindIndent(MeasurementCanvas.Visual);
        }
    }
}
