/*
 * Extends a test sample with the image it was measured on, four reticle positions in that image's
 * pixels and the rotation applied when it was shown. It inherits Load, Result and
 * ValidationResult, so it can sit in a record's sample list beside plain samples. The added values
 * are dependency properties that default to null, 0.0 or the origin point.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace Xact.Models
{
    /// <summary>
    /// A sample measured on an image: the image, the four reticle positions in its pixels and the
    /// rotation it was shown with.
    /// </summary>
    public class VisualTestSample : TestSample
    {
        /// <summary>
        /// Defaults to null and is declared nullable, so a visual sample may have no image
        /// attached.
        /// </summary>
        public static readonly DependencyProperty VisualProperty =
            DependencyProperty.Register(
                nameof(Visual),
                typeof(BitmapSource),
                typeof(VisualTestSample), new PropertyMetadata(null));

        /// <summary>
        /// Left, top, right and bottom each default to 0.0, so a new sample's reticles all sit at
        /// pixel zero. This class sets no ordering rule, so left need not be less than right.
        /// </summary>
        public static readonly DependencyProperty ReticleLeftPositionProperty =
            DependencyProperty.Register(
                nameof(ReticleLeftPosition),
                typeof(double),
                typeof(VisualTestSample), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ReticleTopPositionProperty =
            DependencyProperty.Register(
                nameof(ReticleTopPosition),
                typeof(double),
                typeof(VisualTestSample), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ReticleRightPositionProperty =
            DependencyProperty.Register(
                nameof(ReticleRightPosition),
                typeof(double),
                typeof(VisualTestSample), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ReticleBottomPositionProperty =
            DependencyProperty.Register(
                nameof(ReticleBottomPosition),
                typeof(double),
                typeof(VisualTestSample), new PropertyMetadata(0.0));

        /// <summary>
        /// Defaults to 0.0, which means no rotation.
        /// </summary>
        public static readonly DependencyProperty VisualRotationAngleProperty =
            DependencyProperty.Register(
                nameof(VisualRotationAngle),
                typeof(double),
                typeof(VisualTestSample), new PropertyMetadata(0.0));

        /// <summary>
        /// The default new Point() is (0,0). Point is a struct, so the value is copied out on every
        /// read rather than shared as a reference.
        /// </summary>
        public static readonly DependencyProperty VisualRotationOriginProperty =
            DependencyProperty.Register(
                nameof(VisualRotationOrigin),
                typeof(Point),
                typeof(VisualTestSample), new PropertyMetadata(new Point()));

        public BitmapSource? Visual
        {
            get { return (BitmapSource?)GetValue(VisualProperty); }
            set { SetValue(VisualProperty, value); }
        }

        public double ReticleLeftPosition
        {
            get { return (double)GetValue(ReticleLeftPositionProperty); }
            set { SetValue(ReticleLeftPositionProperty, value); }
        }

        public double ReticleTopPosition
        {
            get { return (double)GetValue(ReticleTopPositionProperty); }
            set { SetValue(ReticleTopPositionProperty, value); }
        }

        public double ReticleRightPosition
        {
            get { return (double)GetValue(ReticleRightPositionProperty); }
            set { SetValue(ReticleRightPositionProperty, value); }
        }

        public double ReticleBottomPosition
        {
            get { return (double)GetValue(ReticleBottomPositionProperty); }
            set { SetValue(ReticleBottomPositionProperty, value); }
        }

        public double VisualRotationAngle
        {
            get { return (double)GetValue(VisualRotationAngleProperty); }
            set { SetValue(VisualRotationAngleProperty, value); }
        }

        /// <summary>
        /// Point is a value type, so changing X or Y on the returned value leaves the stored origin
        /// unchanged. To move the origin, assign a new Point to this property.
        /// </summary>
        public Point VisualRotationOrigin
        {
            get { return (Point)GetValue(VisualRotationOriginProperty); }
            set { SetValue(VisualRotationOriginProperty, value); }
        }
    }
}
