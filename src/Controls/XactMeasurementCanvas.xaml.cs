using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Xact.Cameras;
using Xact.Models;

namespace Xact.Controls
{
    /// <summary>
    /// Shows the main camera's frames with four reticle lines over them. The lines are kept in
    /// source-image pixels, and their spacing is turned into micrometres through Calibration.
    /// </summary>
    public partial class XactMeasurementCanvas : UserControl
    {
        /// <summary>
        /// One reticle line: Position is a column of the source image for the left and right
        /// lines, a row for the top and bottom lines.
        /// </summary>
        public class ReticleLine : DependencyObject
        {
            private readonly XactMeasurementCanvas Owner;

            public ReticleLine(XactMeasurementCanvas canvas)
            {
                Owner = canvas;
            }

            public static readonly DependencyProperty PositionProperty =
                DependencyProperty.Register("Position", typeof(double), typeof(ReticleLine), new PropertyMetadata(0.0, OnPositionChanged));

            private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                (d as ReticleLine).Owner.UpdateRealAverage();
            }

            public double Position
            {
                get { return (double)GetValue(PositionProperty); }
                set { SetValue(PositionProperty, value); }
            }
        }

        public ReticleLine LeftReticleLine { get; }
        public ReticleLine TopReticleLine { get; }
        public ReticleLine RightReticleLine { get; }
        public ReticleLine BottomReticleLine { get; }

        /// <summary>
        /// The frame shown now, frozen, so the indent finder and the stored samples can keep it.
        /// </summary>
        public BitmapSource? Visual { get; private set; }

        public double SourceImageWidth { get; private set; }

        /// <summary>
        /// The image is never shown rotated, so the samples store no rotation.
        /// </summary>
        public double VisualRotationAngle { get; } = 0;
        public Point VisualRotationOrigin { get; } = new Point(0, 0);

        /// <summary>
        /// The mean of the two spans between the reticle lines, in source-image pixels.
        /// </summary>
        public double MeasuredAverage
        {
            get
            {
                return ((RightReticleLine.Position - LeftReticleLine.Position) +
                    (BottomReticleLine.Position - TopReticleLine.Position)) / 2;
            }
        }

        public XactMeasurementCanvas()
        {
            // The lines exist before InitializeComponent, because the markup binds to them.
            LeftReticleLine = new ReticleLine(this);
            TopReticleLine = new ReticleLine(this);
            RightReticleLine = new ReticleLine(this);
            BottomReticleLine = new ReticleLine(this);

            InitializeComponent();
        }

        #region Camera

        /// <summary>
        /// Bound to CameraFactory.Instance.MainCamera while the control is loaded, so the frames
        /// come from whichever camera discovery has made the main one.
        /// </summary>
        private static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera", typeof(XactCam), typeof(XactMeasurementCanvas), new PropertyMetadata(OnCameraChanged));

        private static void OnCameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var canvas = d as XactMeasurementCanvas;
            if (e.OldValue is XactCam oldCamera)
            {
                oldCamera.OnLiveImageEvent -= canvas.Camera_OnImageEvent;
                oldCamera.OnStillImageEvent -= canvas.Camera_OnImageEvent;
            }
            if (e.NewValue is XactCam newCamera)
            {
                newCamera.OnLiveImageEvent += canvas.Camera_OnImageEvent;
                newCamera.OnStillImageEvent += canvas.Camera_OnImageEvent;
            }
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            BindingOperations.SetBinding(this, CameraProperty, new Binding("MainCamera")
            {
                Source = CameraFactory.Instance,
                Path = new PropertyPath(CameraFactory.MainCameraProperty),
                Mode = BindingMode.OneWay
            });
        }

        /// <summary>
        /// Clearing the binding takes the camera back to null, which unhooks its events; the last
        /// frame stays as Visual.
        /// </summary>
        private void _this_Unloaded(object sender, RoutedEventArgs e)
        {
            BindingOperations.ClearBinding(this, CameraProperty);
        }

        /// <summary>
        /// The cameras raise their events on the UI thread. The first frame puts the reticle lines
        /// in a box around its middle; a frame of another size (a still after live frames) rescales
        /// them, so they stay on the same spot of the picture and RealAverage does not change.
        /// </summary>
        private void Camera_OnImageEvent(object? sender, XactCam.OnImageEventArgs e)
        {
            BitmapSource frame = e.Image;
            frame.Freeze();
            if (frame.PixelWidth != SourceImageWidth || frame.PixelHeight != FrameGrid.Height)
            {
                if (Visual == null)
                {
                    LeftReticleLine.Position = frame.PixelWidth / 4.0;
                    RightReticleLine.Position = frame.PixelWidth * 3 / 4.0;
                    TopReticleLine.Position = frame.PixelHeight / 4.0;
                    BottomReticleLine.Position = frame.PixelHeight * 3 / 4.0;
                }
                else
                {
                    double scaleX = frame.PixelWidth / SourceImageWidth;
                    double scaleY = frame.PixelHeight / FrameGrid.Height;
                    LeftReticleLine.Position *= scaleX;
                    RightReticleLine.Position *= scaleX;
                    TopReticleLine.Position *= scaleY;
                    BottomReticleLine.Position *= scaleY;
                }
                FrameGrid.Width = frame.PixelWidth;
                FrameGrid.Height = frame.PixelHeight;
                SourceImageWidth = frame.PixelWidth;
                UpdateRealAverage();
            }
            Visual = frame;
            VisualImage.Source = frame;
        }

        #endregion

        #region Measurement

        public static readonly DependencyProperty IsInMeasurementModeProperty =
            DependencyProperty.Register("IsInMeasurementMode", typeof(bool), typeof(XactMeasurementCanvas), new PropertyMetadata(false));

        /// <summary>
        /// The reticle lines are shown, and can be moved, only in measurement mode.
        /// </summary>
        public bool IsInMeasurementMode
        {
            get { return (bool)GetValue(IsInMeasurementModeProperty); }
            set { SetValue(IsInMeasurementModeProperty, value); }
        }

        public static readonly DependencyProperty CalibrationProperty =
            DependencyProperty.Register("Calibration", typeof(Calibration), typeof(XactMeasurementCanvas), new PropertyMetadata(OnCalibrationChanged));

        private static void OnCalibrationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as XactMeasurementCanvas).UpdateRealAverage();
        }

        public Calibration Calibration
        {
            get { return (Calibration)GetValue(CalibrationProperty); }
            set { SetValue(CalibrationProperty, value); }
        }

        public static readonly DependencyProperty RealAverageProperty =
            DependencyProperty.Register("RealAverage", typeof(double), typeof(XactMeasurementCanvas), new PropertyMetadata(double.NaN));

        /// <summary>
        /// MeasuredAverage in micrometres; NaN without a calibration.
        /// </summary>
        public double RealAverage
        {
            get { return (double)GetValue(RealAverageProperty); }
            set { SetValue(RealAverageProperty, value); }
        }

        /// <summary>
        /// The calibration holds UnitRealLength micrometres per UnitMeasuredLength pixels of an
        /// image SourceResolutionWidth wide; the last factor rescales to the width shown now.
        /// </summary>
        private void UpdateRealAverage()
        {
            if (Calibration == null)
            {
                RealAverage = double.NaN;
                return;
            }
            RealAverage = MeasuredAverage * Calibration.UnitRealLength / Calibration.UnitMeasuredLength *
                Calibration.SourceResolutionWidth / SourceImageWidth;
        }

        #endregion

        #region Reticle Dragging

        private ReticleLine? DraggedLine;

        /// <summary>
        /// Takes the line nearest to the pointer, if it is within a fiftieth of the image width.
        /// </summary>
        private void ReticleCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(ReticleCanvas);
            double nearest = SourceImageWidth / 50;
            DraggedLine = null;
            foreach (var (line, distance) in new[] {
                (LeftReticleLine, Math.Abs(point.X - LeftReticleLine.Position)),
                (RightReticleLine, Math.Abs(point.X - RightReticleLine.Position)),
                (TopReticleLine, Math.Abs(point.Y - TopReticleLine.Position)),
                (BottomReticleLine, Math.Abs(point.Y - BottomReticleLine.Position)) })
            {
                if (distance < nearest)
                {
                    nearest = distance;
                    DraggedLine = line;
                }
            }
            if (DraggedLine != null)
            {
                ReticleCanvas.CaptureMouse();
            }
        }

        private void ReticleCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (DraggedLine == null) return;

            Point point = e.GetPosition(ReticleCanvas);
            DraggedLine.Position = DraggedLine == LeftReticleLine || DraggedLine == RightReticleLine ? point.X : point.Y;
        }

        private void ReticleCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DraggedLine = null;
            ReticleCanvas.ReleaseMouseCapture();
        }

        #endregion
    }
}
