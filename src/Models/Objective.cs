/*
 * Describes an objective by its magnification alone, held as a dependency property that defaults
 * to 0.0.
 */
using System.Windows;

namespace Xact.Models
{
    public class Objective : XactModel
    {
        /// <summary>
        /// Calibration files pick their objective by exact double equality on this value, so it
        /// must match the exported magnification exactly.
        /// </summary>
        public static readonly DependencyProperty MagnificationProperty =
            DependencyProperty.Register(
                nameof(Magnification),
                typeof(double),
                typeof(Objective), new PropertyMetadata(0.0));

        public double Magnification
        {
            get { return (double)GetValue(MagnificationProperty); }
            set { SetValue(MagnificationProperty, value); }
        }

        public Objective() { }
    }
}
