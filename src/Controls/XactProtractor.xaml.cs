/*
 * Measures the angle between two line segments, A and B, each given by two endpoints, and finds
 * where the lines through them cross. Setting any of the eight endpoint coordinates runs
 * UpdatePosition, which writes Angle, IntX, IntY, TextX and TextY for bindings to read. Each
 * coordinate change recomputes at once, so moving a segment one coordinate at a time gives
 * intermediate results from a mix of old and new endpoints. ZoomLevel, ResolutionWidth and
 * Calibration are only stored and take no part in the computation. Mouse button events from the
 * measurement origin are passed on through two public events.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Xact.Models;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Microsoft.Win32;
using Microsoft.Data.Sqlite;
namespace Xact.Controls
{
    public partial class XactProtractor : UserControl
    {
        public readonly static DependencyProperty ZoomLevelProperty = DependencyProperty.Register("ZoomLevel", typeof(double), typeof(XactProtractor), new PropertyMetadata(1.0));
        public readonly static DependencyProperty ResolutionWidthProperty = DependencyProperty.Register("ResolutionWidth", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0));
        /// <summary>
        /// Calibration registers no default value, so it starts as null.
        /// </summary>
        public readonly static DependencyProperty CalibrationProperty = DependencyProperty.Register("Calibration", typeof(Calibration), typeof(XactProtractor));
        /// <summary>
        /// Angle, TextX, TextY, IntX and IntY are outputs that UpdatePosition overwrites on every
        /// endpoint change, so a value set from outside lasts only until the next change. Angle is
        /// in radians, from 0 to π.
        /// </summary>
        public readonly static DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0));
        public readonly static DependencyProperty TextXProperty = DependencyProperty.Register("TextX", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0));
        public readonly static DependencyProperty TextYProperty = DependencyProperty.Register("TextY", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0));
        public readonly static DependencyProperty IntXProperty = DependencyProperty.Register("IntX", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0));
        public readonly static DependencyProperty IntYProperty = DependencyProperty.Register("IntY", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0));

		/// <summary>
		/// Raised with the original sender and arguments, so subscribers see the element that was
		/// pressed rather than this control.
		/// </summary>
		public event EventHandler<MouseButtonEventArgs> OnMeasurementOriginMouseDown;
		public event EventHandler<MouseButtonEventArgs> OnMeasurementOriginMouseUp;

		/// <summary>
		/// Forwards the event unchanged; with no subscribers the null-conditional call does
		/// nothing.
		/// </summary>
		private void XactLinearMeasuringStick_OnMeasurementOriginMouseDown(object sender, MouseButtonEventArgs e)
		{
			OnMeasurementOriginMouseDown?.Invoke(sender, e);
		}

		private void XactLinearMeasuringStick_OnMeasurementOriginMouseUp(object sender, MouseButtonEventArgs e)
		{
			OnMeasurementOriginMouseUp?.Invoke(sender, e);
		}

		/// <summary>
		/// Only loads the XAML content; the outputs keep their defaults until an endpoint first
		/// changes.
		/// </summary>
		public XactProtractor()
        {
            InitializeComponent();
        }

        public double ZoomLevel
        {
            get => (double)GetValue(ZoomLevelProperty);
            set => SetValue(ZoomLevelProperty, value);
        }

        public double ResolutionWidth
        {
            get => (double)GetValue(ResolutionWidthProperty);
            set => SetValue(ResolutionWidthProperty, value);
        }

        public Calibration Calibration
        {
            get => (Calibration)GetValue(CalibrationProperty);
            set => SetValue(CalibrationProperty, value);
        }

        public double Angle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        public double TextX
        {
            get => (double)GetValue(TextXProperty);
            set => SetValue(TextXProperty, value);
        }

        public double TextY
        {
            get => (double)GetValue(TextYProperty);
            set => SetValue(TextYProperty, value);
        }

        public double IntX
        {
            get => (double)GetValue(IntXProperty);
            set => SetValue(IntXProperty, value);
        }

        public double IntY
        {
            get => (double)GetValue(IntYProperty);
            set => SetValue(IntYProperty, value);
        }

        /// <summary>
        /// Reads only the eight endpoint properties and writes all five outputs, so the same
        /// endpoints always give the same results.
        /// </summary>
        void UpdatePosition()
        {
            double dx1 = XA2 - XA1;
            double dy1 = YA2 - YA1;
            // Direction of line A from its first point to its second; with both points equal,
            // Atan2(0, 0) returns 0, so a zero-length line counts as horizontal.
            double a1 = Math.Atan2(dy1, dx1);
            double dx2 = XB2 - XB1;
            double dy2 = YB2 - YB1;
            double a2 = Math.Atan2(dy2, dx2);
            // Atan2 gives each direction in (-π, π], so the difference lies in (-2π, 2π) and is
            // shifted by π, or by 2π below -π, into [0, π]. For example, A along +y (π/2) and B along +x (0) give π/2, and
            // swapping the lines gives -π/2, which is shifted to π/2.
            double dAngle = a1 - a2;
            if (dAngle < -Math.PI)
                Angle = dAngle + 2 * Math.PI;
            else if (dAngle < 0)
                Angle = dAngle + Math.PI;
            else if (dAngle > Math.PI)
                Angle = dAngle - Math.PI;
            else
                Angle = dAngle;

            // The crossing lies at the fraction t along line A where it meets line B, so a
            // vertical line needs no slope. For example, A (0,0)→(10,10) and B (0,10)→(10,0) give
            // t=(0*-10-10*10)/(10*-10-10*10)=0.5, so x=5 and y=5.
            double t = ((XB1 - XA1) * dy2 - (YB1 - YA1) * dx2) / (dx1 * dy2 - dy1 * dx2);
            // t is not clamped to [0, 1], so the crossing may lie beyond the ends of segment A.
            // For example, A (0,0)→(1,1) and B (0,10)→(10,0) give t=-100/-20=5 and the point
            // (5,5).
            double x = XA1 + t * dx1;
            double y = YA1 + t * dy1;
            // A result that is not finite, such as from parallel or coincident lines or a
            // zero-length line, is reported as 0.
            IntX = double.IsFinite(x) ? x : 0;
            // A real crossing at the origin yields the same (0, 0) as the non-finite case.
            IntY = double.IsFinite(y) ? y : 0;

            // The label sits 15 units past the first point of line A on both axes, in the
            // endpoints' coordinate space, whatever the ZoomLevel.
            TextX = XA1 + 15;
            TextY = YA1 + 15;
        }

        /// <summary>
        /// Shared change callback for all eight endpoint properties. WPF calls it only when a value
        /// actually changes, so setting an endpoint to its current value does not recompute.
        /// </summary>
        static void CoordinateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as XactProtractor).UpdatePosition();
        }

        /// <summary>
        /// Every endpoint defaults to 0, so until they are set both lines have zero length. Once
        /// the first coordinate changes, the crossing comes out non-finite and is reported at (0,
        /// 0).
        /// </summary>
        public static readonly DependencyProperty XA1Property = DependencyProperty.Register("XA1", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty YA1Property = DependencyProperty.Register("YA1", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty XA2Property = DependencyProperty.Register("XA2", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty YA2Property = DependencyProperty.Register("YA2", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty XB1Property = DependencyProperty.Register("XB1", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty YB1Property = DependencyProperty.Register("YB1", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty XB2Property = DependencyProperty.Register("XB2", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));
        public static readonly DependencyProperty YB2Property = DependencyProperty.Register("YB2", typeof(double), typeof(XactProtractor), new PropertyMetadata(0.0, new PropertyChangedCallback(CoordinateChangedCallback)));

        /// <summary>
        /// Line A runs from (XA1, YA1) to (XA2, YA2), and line B from (XB1, YB1) to (XB2, YB2).
        /// </summary>
        public double XA1
        {
            get => (double)GetValue(XA1Property);
            set => SetValue(XA1Property, value);
        }

        public double YA1
        {
            get => (double)GetValue(YA1Property);
            set => SetValue(YA1Property, value);
        }

        public double XA2
        {
            get => (double)GetValue(XA2Property);
            set => SetValue(XA2Property, value);
        }

        public double YA2
        {
            get => (double)GetValue(YA2Property);
            set => SetValue(YA2Property, value);
        }

        public double XB1
        {
            get => (double)GetValue(XB1Property);
            set => SetValue(XB1Property, value);
        }

        public double YB1
        {
            get => (double)GetValue(YB1Property);
            set => SetValue(YB1Property, value);
        }

        public double XB2
        {
            get => (double)GetValue(XB2Property);
            set => SetValue(XB2Property, value);
        }

        public double YB2
        {
            get => (double)GetValue(YB2Property);
            set => SetValue(YB2Property, value);
        }
    }
}
