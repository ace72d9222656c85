using System.Reflection.Metadata.Ecma335;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xact.Calculations;
using Xact.Models;

namespace Xact.Controls;

public partial class XactCalibrationPicker : UserControl {
    public XactCalibrationPicker() {
        // Set before InitializeComponent so the bindings in the markup resolve against the control
        // itself; this means a DataContext set from outside is replaced.
        DataContext = this;
        InitializeComponent();
    }

    public static readonly DependencyProperty CalibrationProviderProperty =
        DependencyProperty.Register( 
            nameof( CalibrationProvider ), 
            typeof( CalibrationProvider ), 
            typeof( XactCalibrationPicker ),
            new PropertyMetadata( OnCalibrationProviderChanged )
        );

    public CalibrationProvider CalibrationProvider {
        get => (CalibrationProvider)GetValue( CalibrationProviderProperty );
        set => SetValue( CalibrationProviderProperty, value );
    }

    /// <summary>
    /// Also runs when the property is cleared; a replaced provider is let go of, and a null one
    /// gets no binding.
    /// </summary>
    private static void OnCalibrationProviderChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
        var instance = d as XactCalibrationPicker;

        if( e.OldValue is CalibrationProvider oldProvider )
            BindingOperations.ClearBinding( oldProvider, CalibrationProvider.CalibrationProperty );
        if( instance.CalibrationProvider == null )
            return;

        // The binding goes on the provider, with the combo box as its source, so the selected item
        // is pushed into the provider's Calibration and a change in the provider moves the
        // selection.
        BindingOperations.SetBinding( instance.CalibrationProvider, CalibrationProvider.CalibrationProperty, new Binding() {
            Source = instance.CalibrationComboBox,
            Path = new PropertyPath( Selector.SelectedItemProperty ),
            Mode = BindingMode.TwoWay
        } );
    }
}
