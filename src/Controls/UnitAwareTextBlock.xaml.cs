/*
 * Shows a number that is converted before display and forwards a mouse press to a unit toggler.
 * RawValue and UnitConverter share one change callback that writes UnitConverter.Convert(RawValue)
 * into ConvertedValue, so changing either one refreshes the shown value. With no converter set, an
 * identity converter passes RawValue through unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xact.Controls
{
	public partial class UnitAwareTextBlock : UserControl
    {
        public UnitAwareTextBlock()
        {
           InitializeComponent();
        }

        /// <summary>
        /// This is an output: the change callback writes it, so a value set here directly is
        /// replaced the next time RawValue or UnitConverter changes.
        /// </summary>
        public double ConvertedValue
        {
            get => (double)GetValue(ConvertedValueProperty);
            set => SetValue(ConvertedValueProperty, value);
        }

        public static readonly DependencyProperty ConvertedValueProperty =
        DependencyProperty.Register("ConvertedValue", typeof(double), typeof(UnitAwareTextBlock),
            new PropertyMetadata(0.0));


        /// <summary>
        /// It handles changes to both RawValue and UnitConverter. It reads both current values from
        /// the control rather than from e, so the same code serves either property. For example,
        /// RawValue 5 with the default converter gives ConvertedValue 5.
        /// </summary>
        private static void RawValueOrConverterChanged(DependencyObject d,
    DependencyPropertyChangedEventArgs e)
        {
            var control = (UnitAwareTextBlock)d;
            control.ConvertedValue = control.UnitConverter.Convert(control.RawValue);
        }
        public string Suffix
        {
            get => (string)GetValue(SuffixProperty);
            set => SetValue(SuffixProperty, value);
        }

        public static readonly DependencyProperty SuffixProperty =
        DependencyProperty.Register("Suffix", typeof(string), typeof(UnitAwareTextBlock),
        new PropertyMetadata(""));

        public double RawValue
        {
            get => (double)GetValue(RawValueProperty);
            set => SetValue(RawValueProperty, value);
        }

        /// <summary>
        /// WPF runs the callback only when the value actually changes, so ConvertedValue keeps its
        /// own default of 0.0 until RawValue or UnitConverter is first changed.
        /// </summary>
        public static readonly DependencyProperty RawValueProperty =
        DependencyProperty.Register("RawValue", typeof(double), typeof(UnitAwareTextBlock),
            new PropertyMetadata(0.0,RawValueOrConverterChanged));


    class DummyUnitConverter : IDoubleConverter
    {
        public double Convert(double value) { return value; }
    }
    public IDoubleConverter UnitConverter
    {
        get => (IDoubleConverter)GetValue(UnitConverterProperty);
        set => SetValue(UnitConverterProperty, value);
    }

    /// <summary>
    /// The default converter instance is created once in the metadata and shared by every
    /// UnitAwareTextBlock. It holds no state.
    /// </summary>
    public static readonly DependencyProperty UnitConverterProperty =
        DependencyProperty.Register("UnitConverter", typeof(IDoubleConverter),
        typeof(UnitAwareTextBlock), new PropertyMetadata(new DummyUnitConverter(),
        RawValueOrConverterChanged));


        public IUnitToggler UnitToggler
        {
            get => (IUnitToggler)GetValue(UnitTogglerProperty);
            set => SetValue(UnitTogglerProperty, value);
        }

        public static readonly DependencyProperty UnitTogglerProperty =
            DependencyProperty.Register("UnitToggler", typeof(IUnitToggler), typeof(UnitAwareTextBlock));

        private void _this_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing happens when no toggler is set.
            UnitToggler?.ToggleUnit();
        }
    }
}
