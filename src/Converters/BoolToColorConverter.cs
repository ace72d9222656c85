/*
 * Maps a bool binding value to one of two brushes, which can be set or bound in XAML because they
 * are dependency properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Xact.Converters
{
    internal class BoolToColorConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Both brushes default to black, so if neither is set, true and false both give black.
        /// </summary>
        public static readonly DependencyProperty WhenTrueProperty =
            DependencyProperty.Register("WhenTrue", typeof(Brush), typeof(BoolToColorConverter), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty WhenFalseProperty =
            DependencyProperty.Register("WhenFalse", typeof(Brush), typeof(BoolToColorConverter), new PropertyMetadata(Brushes.Black));

        public Brush WhenTrue
        {
            get => (Brush)GetValue(WhenTrueProperty);
            set => SetValue(WhenTrueProperty, value);
        }

        public Brush WhenFalse
        {
            get => (Brush)GetValue(WhenFalseProperty);
            set => SetValue(WhenFalseProperty, value);
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool input makes the unboxing cast throw rather than return either
            // brush.
            return (bool)value ? WhenTrue : WhenFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only; a binding that writes back through this converter gets
            // this exception.
            throw new NotSupportedException();
        }
    }
}
