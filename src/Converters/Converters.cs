/*
 * WPF value converters that turn model values (booleans, enums, doubles, users and UTC times) into
 * what views display: other booleans, glyph strings, visibilities, brushes and text labels. Each
 * converter works in one direction only. Convert maps the bound value, usually through a cast
 * followed by a switch or a ternary, and every ConvertBack throws NotSupportedException, so no
 * binding that uses one of these converters may write back to its source. Most classes derive from
 * DependencyObject and hold their per-case outputs in dependency properties with defaults, so one
 * XAML instance can override them. DoubleToDisplayConverterWithTransposer is not a converter: it
 * recomputes TransposedValue from OriginalValue whenever an input changes and a transposer is set.
 */
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection.Metadata.Ecma335;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Xact.Calculations;
using Xact.Exceptions;
using Xact.Models;
using Xact.Themes;

namespace Xact.Converters;

/// <summary>
/// Returns WhenTrue when the bound value is the session's active user and WhenFalse otherwise.
/// Session.CurrentSession is read only when WPF calls Convert, so the result is not updated when
/// the active user changes until the bound value itself changes.
/// </summary>
internal class ActiveUserCheckToBoolConverter : DependencyObject, IValueConverter {
    public bool WhenTrue {
        get => (bool)GetValue( WhenTrueProperty );
        set => SetValue( WhenTrueProperty, value );
    }

    public static readonly DependencyProperty WhenTrueProperty =
        DependencyProperty.Register( nameof( WhenTrue ), typeof( bool ), typeof( ActiveUserCheckToBoolConverter ), new PropertyMetadata( true ) );

    public bool WhenFalse {
        get => (bool)GetValue( WhenFalseProperty );
        set => SetValue( WhenFalseProperty, value );
    }

    public static readonly DependencyProperty WhenFalseProperty =
        DependencyProperty.Register( nameof( WhenFalse ), typeof( bool ), typeof( ActiveUserCheckToBoolConverter ), new PropertyMetadata( false ) );

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        // The as cast turns any value that is not a User into null before User's == operator
        // compares it with Session.CurrentSession.ActiveUser.
        return value as User == Session.CurrentSession.ActiveUser ? WhenTrue : WhenFalse;
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Maps a bool to one of two configurable bools. With the defaults (true and false) the value
/// passes through unchanged; swapping the two defaults negates it.
/// </summary>
internal class BoolToBoolConverter : DependencyObject, IValueConverter {
    public bool WhenTrue {
        get => (bool)GetValue( WhenTrueProperty );
        set => SetValue( WhenTrueProperty, value );
    }

    public static readonly DependencyProperty WhenTrueProperty =
        DependencyProperty.Register( nameof( WhenTrue ), typeof( bool ), typeof( BoolToBoolConverter ), new PropertyMetadata( true ) );

    public bool WhenFalse {
        get => (bool)GetValue( WhenFalseProperty );
        set => SetValue( WhenFalseProperty, value );
    }

    public static readonly DependencyProperty WhenFalseProperty =
        DependencyProperty.Register( nameof( WhenFalse ), typeof( bool ), typeof( BoolToBoolConverter ), new PropertyMetadata( false ) );

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        // The unboxing cast needs a boxed bool. A null value throws NullReferenceException and a
        // value of any other type throws InvalidCastException. The same holds for the other bool
        // converters.
        return (bool)value ? WhenTrue : WhenFalse;
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Picks one of two glyph strings for a bool. The defaults are private-use-area characters, which
/// only mean something in the font the view renders them with, and each instance can replace them.
/// </summary>
internal class BoolToIconConverter : DependencyObject, IValueConverter {
    public string WhenTrue {
        get => (string)GetValue( WhenTrueProperty );
        set => SetValue( WhenTrueProperty, value );
    }

    public static readonly DependencyProperty WhenTrueProperty =
        DependencyProperty.Register( nameof( WhenTrue ), typeof( string ), typeof( BoolToIconConverter ), new PropertyMetadata( "\uF058" ) );

    public string WhenFalse {
        get => (string)GetValue( WhenFalseProperty );
        set => SetValue( WhenFalseProperty, value );
    }

    public static readonly DependencyProperty WhenFalseProperty =
        DependencyProperty.Register( nameof( WhenFalse ), typeof( string ), typeof( BoolToIconConverter ), new PropertyMetadata( "\uF057" ) );

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        return (bool)value ? WhenTrue : WhenFalse;
    }
    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// The defaults are Visible for true and Collapsed for false. Collapsed takes the element out of
/// layout entirely, whereas Hidden would still reserve its space.
/// </summary>
internal class BoolToVisibilityConverter : DependencyObject, IValueConverter {
    public Visibility WhenTrue {
        get => (Visibility)GetValue( WhenTrueProperty );
        set => SetValue( WhenTrueProperty, value );
    }

    public static readonly DependencyProperty WhenTrueProperty =
        DependencyProperty.Register( nameof( WhenTrue ), typeof( Visibility ), typeof( BoolToVisibilityConverter ), new PropertyMetadata( Visibility.Visible ) );

    public Visibility WhenFalse {
        get => (Visibility)GetValue( WhenFalseProperty );
        set => SetValue( WhenFalseProperty, value );
    }

    public static readonly DependencyProperty WhenFalseProperty =
        DependencyProperty.Register( nameof( WhenFalse ), typeof( Visibility ), typeof( BoolToVisibilityConverter ), new PropertyMetadata( Visibility.Collapsed ) );

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        return (bool)value ? WhenTrue : WhenFalse;
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Maps each CalibrationMethods value to a glyph string. NONE gives an empty string, so nothing is
/// drawn. Any value without its own arm gets the fallback glyph from the last arm instead of
/// throwing.
/// </summary>
internal class CalibrationMethodConverter : DependencyObject, IValueConverter {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        CalibrationMethods method = (CalibrationMethods)value;

        return method switch {
            CalibrationMethods.NONE => "",
            CalibrationMethods.MICROMETER => "\uF545",
            CalibrationMethods.KNOOP_BLOCK => "\uF6D0",
            CalibrationMethods.VICKERS_BLOCK => "\uF219",
            CalibrationMethods.BRINELL_BLOCK => "\uF8D9",
            _ => "\uF059",
        };
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Not a converter. OriginalValue and Transposer are the inputs, and TransposedValue is the output,
/// which OnParameterChanged writes. A view can bind TransposedValue wherever it needs the
/// transformed number.
/// </summary>
public class DoubleToDisplayConverterWithTransposer : DependencyObject {
    public static readonly DependencyProperty OriginalValueProperty =
        DependencyProperty.Register( 
            nameof( OriginalValue ), 
            typeof( double ), 
            typeof( DoubleToDisplayConverterWithTransposer ),
            new PropertyMetadata( OnParameterChanged )
        );

    public double OriginalValue {
        get => (double)GetValue( OriginalValueProperty );
        set => SetValue( OriginalValueProperty, value );
    }

    public static readonly DependencyProperty TransposerProperty =
        DependencyProperty.Register( 
            nameof( Transposer ), 
            typeof( IDoubleToDisplayConverterTransposer ), 
            typeof( DoubleToDisplayConverterWithTransposer ),
            new PropertyMetadata( OnParameterChanged )
        );

    public IDoubleToDisplayConverterTransposer Transposer {
        get => (IDoubleToDisplayConverterTransposer)GetValue( TransposerProperty );
        set => SetValue( TransposerProperty, value );
    }

    /// <summary>
    /// Registered without metadata, so it starts at 0.0. It is publicly writable, but any value
    /// written from outside is overwritten on the next change to OriginalValue or Transposer.
    /// </summary>
    public static readonly DependencyProperty TransposedValueProperty = 
        DependencyProperty.Register(
            nameof( TransposedValue ), 
            typeof( double ), 
            typeof( DoubleToDisplayConverterWithTransposer )
        );

    public double TransposedValue {
        get => (double)GetValue( TransposedValueProperty );
        set => SetValue( TransposedValueProperty, value ); 
    }

    /// <summary>
    /// Shared change callback for both inputs. WPF calls it only when a value really changes, so
    /// assigning OriginalValue its current value does not recompute. While Transposer is null the
    /// output keeps its previous value. Example: setting OriginalValue to 5 first does nothing;
    /// assigning a transposer afterwards runs Transpose(5) and stores the result in
    /// TransposedValue.
    /// </summary>
    private static void OnParameterChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
        var instance = d as DoubleToDisplayConverterWithTransposer;
        if ( instance.Transposer == null ) {
            return;
        }
        instance.TransposedValue = instance.Transposer.Transpose( instance.OriginalValue );
    }
}

/// <summary>
/// Shows NaN as "-". Any other double is returned unchanged as a boxed double, leaving formatting
/// to the binding's StringFormat or to the target. The value must be a boxed double, otherwise the
/// cast throws.
/// </summary>
public class DoubleToDisplayConverter : DependencyObject, IValueConverter {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        return double.IsNaN( (double)value ) ? "-" : value;
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Multi-binding converter that returns WhenTrue when its two bound values are the same and
/// WhenFalse otherwise. Both outputs are registered with empty metadata, so they default to null
/// until set.
/// </summary>
internal class ObjectCompareConverter : DependencyObject, IMultiValueConverter {
    public object WhenTrue {
        get => GetValue( WhenTrueProperty );
        set => SetValue( WhenTrueProperty, value );
    }

    public static readonly DependencyProperty WhenTrueProperty =
        DependencyProperty.Register( nameof( WhenTrue ), typeof( object ), typeof( ObjectCompareConverter ), new PropertyMetadata() );

    public object WhenFalse {
        get => GetValue( WhenFalseProperty );
        set => SetValue( WhenFalseProperty, value );
    }

    public static readonly DependencyProperty WhenFalseProperty =
        DependencyProperty.Register( nameof( WhenFalse ), typeof( object ), typeof( ObjectCompareConverter ), new PropertyMetadata() );

    public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture ) {
        // Exactly two bound values are required. One value, or three or more, throws XactException
        // instead of returning a result.
        if ( values.Length != 2 ) {
            throw new XactException( "Something's wrong here!" );
        }

        // Both elements are typed object, so == compares references. Two bindings yielding the
        // same instance count as equal, but two separately boxed numbers with equal values do not.
        return values[0] == values[1] ? WhenTrue : WhenFalse;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Turns a StandardMethodType into its display label. Several labels differ from the member names:
/// N15 shows as "HR15N", HB10 as "HBS" and HVNF as "HV (Non-Ferrous)".
/// </summary>
internal class StandardMethodToStringConverter : DependencyObject, IValueConverter {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        StandardMethodType standardMethodType = (StandardMethodType)value;

        // Unlike the glyph converters there is no fallback arm. A value without its own arm throws
        // XactException, so each enum member that can reach this converter needs an arm here.
        return standardMethodType switch {
            StandardMethodType.NONE => "NONE",
            StandardMethodType.HRA => "HRA",
            StandardMethodType.HRB => "HRB",
            StandardMethodType.HRC => "HRC",
            StandardMethodType.HRD => "HRD",
            StandardMethodType.HRE => "HRE",
            StandardMethodType.HRF => "HRF",
            StandardMethodType.HRG => "HRG",
            StandardMethodType.HRH => "HRH",
            StandardMethodType.HRK => "HRK",
            StandardMethodType.N15 => "HR15N",
            StandardMethodType.N30 => "HR30N",
            StandardMethodType.N45 => "HR45N",
            StandardMethodType.T15 => "HR15T",
            StandardMethodType.T30 => "HR30T",
            StandardMethodType.T45 => "HR45T",
            StandardMethodType.HB10 => "HBS",
            StandardMethodType.HB30 => "HBW",
            StandardMethodType.HVF => "HV (Ferrous)",
            StandardMethodType.HVNF => "HV (Non-Ferrous)",
            StandardMethodType.T036 => "Tensile (Non-Alloy)",
            StandardMethodType.T034 => "Tensile (Alloy)",
            StandardMethodType.SHR => "Shore",
            StandardMethodType.HK => "HK",
            StandardMethodType.HLD => "HLD (Leeb)",
            _ => throw new XactException( "Unknown StandardMethodType" ),
        };
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Glyph for a TestRecordType. BRINELL, KNOOP and VICKERS use the same strings as the matching
/// block methods in CalibrationMethodConverter. NONE gives an empty string, and unlisted values get
/// the same fallback glyph as CalibrationMethodConverter.
/// </summary>
internal class TestRecordTypeConverter : DependencyObject, IValueConverter {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        TestRecordType testRecordType = (TestRecordType)value;

        return testRecordType switch {
            TestRecordType.NONE => "",
            TestRecordType.BRINELL => "\uF8D9",
            TestRecordType.KNOOP => "\uF6D0",
            TestRecordType.VICKERS => "\uF219",
            _ => "\uF059",
        };
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Has no configurable outputs, so unlike its neighbours it implements IValueConverter without
/// deriving from DependencyObject.
/// </summary>
internal class UtcToLocalConverter : IValueConverter {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        // The value must be a boxed DateTime. ToLocalTime returns a value of Kind Local unchanged
        // and treats Kind Unspecified as UTC, so a time read back without a Kind is shifted as if
        // it were UTC.
        return ( (DateTime)value ).ToLocalTime();
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Maps an XactValidatorResultType to a string. By default NONE gives an empty string and FAIL and
/// PASS give their own glyphs; any other result uses DEFAULTValue. Each of the four outputs can be
/// set per instance.
/// </summary>
internal class ValidationResultConverter : DependencyObject, IValueConverter {
    public string NONEValue {
        get => (string)GetValue( NONEValueProperty );
        set => SetValue( NONEValueProperty, value );
    }

    public static readonly DependencyProperty NONEValueProperty =
        DependencyProperty.Register( nameof( NONEValue ), typeof( string ), typeof( ValidationResultConverter ), new PropertyMetadata( "" ) );

    public string FAILValue {
        get => (string)GetValue( FAILValueProperty );
        set => SetValue( FAILValueProperty, value );
    }

    public static readonly DependencyProperty FAILValueProperty =
        DependencyProperty.Register( nameof( FAILValue ), typeof( string ), typeof( ValidationResultConverter ), new PropertyMetadata( "\uE24C" ) );

    public string PASSValue {
        get => (string)GetValue( PASSValueProperty );
        set => SetValue( PASSValueProperty, value );
    }

    public static readonly DependencyProperty PASSValueProperty =
        DependencyProperty.Register( nameof( PASSValue ), typeof( string ), typeof( ValidationResultConverter ), new PropertyMetadata( "\uF2F7" ) );

    public string DEFAULTValue {
        get => (string)GetValue( DEFAULTValueProperty );
        set => SetValue( DEFAULTValueProperty, value );
    }

    public static readonly DependencyProperty DEFAULTValueProperty =
        DependencyProperty.Register( nameof( DEFAULTValue ), typeof( string ), typeof( ValidationResultConverter ), new PropertyMetadata( "\uF132" ) );

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        XactValidatorResultType result = (XactValidatorResultType)value;

        return result switch {
            XactValidatorResultType.NONE => this.NONEValue,
            XactValidatorResultType.FAIL => this.FAILValue,
            XactValidatorResultType.PASS => this.PASSValue,
            _ => this.DEFAULTValue,
        };
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Uses the same four-way switch as ValidationResultConverter but yields brushes, so a text glyph
/// and its colour can be driven from the same result.
/// </summary>
internal class ValidationResultToColorConverter : DependencyObject, IValueConverter {
    public Brush NONEValue {
        get => (Brush)GetValue( NONEValueProperty );
        set => SetValue( NONEValueProperty, value );
    }

    /// <summary>
    /// These defaults are read from ThemeFactory.CurrentTheme once, when the type's static fields
    /// are initialized. A theme switched after that does not change them, and every instance that
    /// leaves a property unset shares the same Brush object.
    /// </summary>
    public static readonly DependencyProperty NONEValueProperty =
        DependencyProperty.Register(
            nameof( NONEValue ), 
            typeof( Brush ), 
            typeof( ValidationResultToColorConverter ), 
            new PropertyMetadata( ThemeFactory.CurrentTheme.ValidationForegroundColorNONE ) 
        );

    public Brush FAILValue {
        get => (Brush)GetValue( FAILValueProperty );
        set => SetValue( FAILValueProperty, value );
    }

    public static readonly DependencyProperty FAILValueProperty =
        DependencyProperty.Register( 
            nameof( FAILValue ), 
            typeof( Brush ), 
            typeof( ValidationResultToColorConverter ), 
            new PropertyMetadata( ThemeFactory.CurrentTheme.ValidationForegroundColorFAIL ) 
        );

    public Brush PASSValue {
        get => (Brush)GetValue( PASSValueProperty );
        set => SetValue( PASSValueProperty, value );
    }

    public static readonly DependencyProperty PASSValueProperty =
        DependencyProperty.Register(
            nameof( PASSValue ), 
            typeof( Brush ), 
            typeof( ValidationResultToColorConverter ), 
            new PropertyMetadata( ThemeFactory.CurrentTheme.ValidationForegroundColorPASS ) 
        );

    public Brush DEFAULTValue {
        get => (Brush)GetValue( DEFAULTValueProperty );
        set => SetValue( DEFAULTValueProperty, value );
    }

    public static readonly DependencyProperty DEFAULTValueProperty =
        DependencyProperty.Register(
            nameof( DEFAULTValue ), 
            typeof( Brush ), 
            typeof( ValidationResultToColorConverter ), 
            new PropertyMetadata( ThemeFactory.CurrentTheme.ValidationForegroundColorDEFAULT ) 
        );

    public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
        XactValidatorResultType result = (XactValidatorResultType)value;

        // Values other than NONE, FAIL and PASS fall through to DEFAULTValue rather than throwing.
        return result switch {
            XactValidatorResultType.NONE => this.NONEValue,
            XactValidatorResultType.FAIL => this.FAILValue,
            XactValidatorResultType.PASS => this.PASSValue,
            _ => this.DEFAULTValue,
        };
    }

    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
        throw new NotSupportedException();
    }
}
