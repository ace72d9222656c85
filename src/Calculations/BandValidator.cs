/*
 * Turns a comparable value into PASS or FAIL against an inclusive band, or NONE when the band has
 * zero width, and re-evaluates whenever either limit changes.
 */
using System;
using System.Windows;

namespace Xact.Calculations
{
    public class BandValidator<T> : XactValidator<T> where T : IComparable
    {
        private static void OnLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BandValidator<T>).ReEvaluate();
        }

        public static readonly DependencyProperty LowLimitProperty = DependencyProperty.Register(
            "LowLimit",
            typeof(T),
            typeof(BandValidator<T>),
            new PropertyMetadata(OnLimitsChanged));

        public static readonly DependencyProperty HighLimitProperty = DependencyProperty.Register(
            "HighLimit",
            typeof(T),
            typeof(BandValidator<T>),
            new PropertyMetadata(OnLimitsChanged));

        public T LowLimit
        {
            get => (T)GetValue(LowLimitProperty);
            set => SetValue(LowLimitProperty, value);
        }

        public T HighLimit
        {
            get => (T)GetValue(HighLimitProperty);
            set => SetValue(HighLimitProperty, value);
        }

        protected override void ReEvaluate()
        {
            // Equal limits switch the check off. For a numeric T both limits start at zero, so the
            // result is NONE until one of them is set.
            if (LowLimit.CompareTo(HighLimit) == 0)
            {
                Result = XactValidatorResultType.NONE;
            }
            else if (Value.CompareTo(LowLimit) >= 0 && Value.CompareTo(HighLimit) <= 0)
            {
                // Both ends are inclusive: with limits 10 and 20, the values 10 and 20 pass and 21
                // fails. A low limit above the high one makes every value fail.
                Result = XactValidatorResultType.PASS;
            }
            else
            {
                Result = XactValidatorResultType.FAIL;
            }
        }
    }
}
