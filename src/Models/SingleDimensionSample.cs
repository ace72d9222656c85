/*
 * Adds one bindable double, Dimention, to the VisualTestSample base as a WPF dependency property
 * whose default is 0. It works through the usual GetValue/SetValue wrapper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Annotations;

namespace Xact.Models
{
    public class SingleDimensionSample : VisualTestSample
    {
        public static readonly DependencyProperty DimentionProperty =
            DependencyProperty.Register(
                nameof(Dimention),
                typeof(double),
                typeof(SingleDimensionSample), new PropertyMetadata((double)0));

        public double Dimention {
            get => (double)GetValue(DimentionProperty);
            set => SetValue(DimentionProperty, value);
        }
    }
}
