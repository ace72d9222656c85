/*
 * Wraps a button with a text label and an icon, exposing their text, sizes and colours as
 * dependency properties. It re-raises the inner button's click as its own Click event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xact.Controls
{
	public partial class XactButton : UserControl
    {
        public XactButton()
        {
            // This is set before InitializeComponent so that bindings in the control's XAML that
            // name no source resolve against these properties. Bindings a parent places on this
            // control without a source also resolve here, not against the parent's context.
            DataContext = this;
            InitializeComponent();
        }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
		public Brush TextColor { get => (Brush)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
		public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
		public Brush IconColor { get => (Brush)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }

		/// <summary>
		/// The defaults are empty text and icon, text size 20 and icon size 30. Text and icon
		/// colours are each one brush built from the same colour string.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(XactButton), new PropertyMetadata(""));
		public static readonly DependencyProperty TextSizeProperty = DependencyProperty.Register(nameof(TextSize), typeof(double), typeof(XactButton), new PropertyMetadata((double)20));
		public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register(nameof(TextColor), typeof(Brush), typeof(XactButton), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999593"))));
		public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(string), typeof(XactButton), new PropertyMetadata(""));
		public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(XactButton), new PropertyMetadata((double)30));
		public static readonly DependencyProperty IconColorProperty = DependencyProperty.Register(nameof(IconColor), typeof(Brush), typeof(XactButton), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999593"))));



		public event RoutedEventHandler Click;
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// The sender becomes this control rather than the inner button, and the original event
			// args are passed on unchanged.
			Click?.Invoke(this, e);
		}
	}
}
