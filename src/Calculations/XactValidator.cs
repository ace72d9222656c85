/*
 * Defines a validator whose Result follows a bound Value. A change to Value calls the subclass's
 * ReEvaluate; since Result's setter is protected, only subclasses can change it. Result starts as
 * NONE.
 */
using System.Windows;

namespace Xact.Calculations
{
	public enum XactValidatorResultType
	{
		NONE,
		PASS,
		FAIL
	}

	public abstract class XactValidator<T> : DependencyObject
	{
		public static readonly DependencyProperty ResultProperty =
			DependencyProperty.Register("Result", typeof(XactValidatorResultType),
				typeof(XactValidator<T>), new PropertyMetadata(XactValidatorResultType.NONE));

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(T), typeof(XactValidator<T>),
				new PropertyMetadata(OnValueChanged));

		public XactValidatorResultType Result
		{
			get { return (XactValidatorResultType)GetValue(ResultProperty); }
			protected set { SetValue(ResultProperty, value); }
		}

		/// <summary>
		/// This runs only when Value actually changes, so the initial default never triggers
		/// ReEvaluate.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as XactValidator<T>).ReEvaluate();
		}

		public T Value
		{
			get { return (T)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		protected abstract void ReEvaluate();

	}
}
