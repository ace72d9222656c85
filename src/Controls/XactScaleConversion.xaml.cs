/*
 * Wraps a ScaleConverter so its source method and value can be set through this control's own
 * properties. The constructor creates the converter and binds its SourceMethod and SourceValue
 * two-way to TestMethod and Value. Values assigned to the control therefore reach the converter,
 * and updates made on the converter flow back. MeasurementCanvas is only stored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xact.Calculations;

namespace Xact.Controls;
/// <summary>
/// Interaction logic for XactScaleConversion.xaml
/// </summary>
public partial class XactScaleConversion : UserControl {
   /// <summary>
   /// There is no change callback, so a converter assigned after construction gets none of the
   /// bindings the constructor sets up.
   /// </summary>
   public static readonly DependencyProperty ScaleConverterProperty = DependencyProperty.Register(
     nameof(ScaleConverter), typeof(ScaleConverter), typeof(XactScaleConversion),
     new PropertyMetadata());

   public static readonly DependencyProperty MeasurementCanvasProperty = DependencyProperty.Register(
     nameof(MeasurementCanvas), typeof(XactMeasurementCanvas), typeof(XactScaleConversion),
     new PropertyMetadata());

   /// <summary>
   /// Defaults to NONE until a method is assigned or bound.
   /// </summary>
   public static readonly DependencyProperty TestMethodProperty = DependencyProperty.Register(
     nameof(TestMethod), typeof(StandardMethodType), typeof(XactScaleConversion),
     new PropertyMetadata(StandardMethodType.NONE));

   /// <summary>
   /// Defaults to 0.0, and the binding passes that to the converter as its initial SourceValue.
   /// </summary>
   public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
     nameof(Value), typeof(double), typeof(XactScaleConversion),
     new PropertyMetadata(0.0));

   public ScaleConverter ScaleConverter {
      get => (ScaleConverter)GetValue(ScaleConverterProperty);
      set => SetValue(ScaleConverterProperty, value);
   }

   public XactMeasurementCanvas MeasurementCanvas {
      get => (XactMeasurementCanvas)GetValue(MeasurementCanvasProperty);
      set => SetValue(MeasurementCanvasProperty, value);
   }

   public XactScaleConversion() {
      // Each control gets its own converter. It has to exist before the bindings below, because
      // they are attached to this instance.
      ScaleConverter = new();
      InitializeComponent();
      //Set binding for ScaleConverter.SourceMethod to XactScaleConversion's TestMethod
      BindingOperations.SetBinding(ScaleConverter, ScaleConverter.SourceMethodProperty,
        new Binding { Source = this, Path = new PropertyPath(TestMethodProperty), Mode = BindingMode.TwoWay });

      //Set binding for ScaleConverter.SourceValue to XactScaleConversion's Value
      BindingOperations.SetBinding(ScaleConverter, ScaleConverter.SourceValueProperty,
        new Binding { Source = this, Path = new PropertyPath(ValueProperty), Mode = BindingMode.TwoWay });
   }

   public StandardMethodType TestMethod {
      get => (StandardMethodType)GetValue(TestMethodProperty);
      set => SetValue(TestMethodProperty, value);
   }

   public double Value {
      get => (double)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
   }
}
