/*
 * Holds the scale that turns pixel lengths seen through one objective into micrometres, with the
 * calibration method and its parameter text. Every value is a dependency property, so bound views
 * update when any of them changes. CopyFrom assigns all six values of another calibration onto
 * this instance, leaving it the same object.
 */
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// Scale of one objective: UnitRealLength micrometres were measured as UnitMeasuredLength
    /// pixels on an image SourceResolutionWidth pixels wide.
    /// </summary>
    public class Calibration : XactModel
    {
        /// <summary>
        /// Defaults to null, so a calibration may exist without an objective until one is chosen.
        /// </summary>
        public static readonly DependencyProperty ObjectiveProperty =
            DependencyProperty.Register(
                nameof(Objective),
                typeof(Objective),
                typeof(Calibration), new PropertyMetadata(null));

        /// <summary>
        /// The real and measured lengths both default to 0.0. With UnitMeasuredLength at 0, the
        /// ratio UnitRealLength / UnitMeasuredLength is not finite, so a new calibration holds no
        /// usable scale until both are set. For example, 100 µm measured as 400 px gives 0.25 µm
        /// per pixel.
        /// </summary>
        public static readonly DependencyProperty UnitRealLengthProperty =
            DependencyProperty.Register(
                nameof(UnitRealLength),
                typeof(double),
                typeof(Calibration), new PropertyMetadata(0.0));

        public static readonly DependencyProperty UnitMeasuredLengthProperty =
            DependencyProperty.Register(
                nameof(UnitMeasuredLength),
                typeof(double),
                typeof(Calibration), new PropertyMetadata(0.0));

        /// <summary>
        /// A pixel count only means a length at the image width it was taken at. So the width is
        /// stored with the lengths, and it also defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty SourceResolutionWidthProperty =
            DependencyProperty.Register(
                nameof(SourceResolutionWidth),
                typeof(double),
                typeof(Calibration), new PropertyMetadata(0.0));

        /// <summary>
        /// The method defaults to NONE and ParameterString to an empty string, so neither reads
        /// null on a new calibration.
        /// </summary>
        public static readonly DependencyProperty CalibrationMethodProperty =
            DependencyProperty.Register(
                nameof(CalibrationMethod),
                typeof(CalibrationMethods),
                typeof(Calibration), new PropertyMetadata(CalibrationMethods.NONE));

        public static readonly DependencyProperty ParameterStringProperty =
            DependencyProperty.Register(
                nameof(ParameterString),
                typeof(string),
                typeof(Calibration), new PropertyMetadata(""));

        public Objective Objective
        {
            get { return (Objective)GetValue(ObjectiveProperty); }
            set { SetValue(ObjectiveProperty, value); }
        }

        public double UnitRealLength
        {
            get { return (double)GetValue(UnitRealLengthProperty); }
            set { SetValue(UnitRealLengthProperty, value); }
        }

        public double UnitMeasuredLength
        {
            get { return (double)GetValue(UnitMeasuredLengthProperty); }
            set { SetValue(UnitMeasuredLengthProperty, value); }
        }

        public double SourceResolutionWidth
        {
            get { return (double)GetValue(SourceResolutionWidthProperty); }
            set { SetValue(SourceResolutionWidthProperty, value); }
        }

        public CalibrationMethods CalibrationMethod
        {
            get { return (CalibrationMethods)GetValue(CalibrationMethodProperty); }
            set { SetValue(CalibrationMethodProperty, value); }
        }

        public string ParameterString
        {
            get { return (string)GetValue(ParameterStringProperty); }
            set { SetValue(ParameterStringProperty, value); }
        }

        /// <summary>
        /// Takes the stored values of another calibration; ID and IsNew stay this one's.
        /// </summary>
        public void CopyFrom(Calibration other)
        {
            // other must not be null, since its Objective is read first. Objective is copied as a
            // reference, so both calibrations then share one Objective instance. The numbers and
            // the string are assigned directly.
            Objective = other.Objective;
            UnitRealLength = other.UnitRealLength;
            UnitMeasuredLength = other.UnitMeasuredLength;
            SourceResolutionWidth = other.SourceResolutionWidth;
            CalibrationMethod = other.CalibrationMethod;
            ParameterString = other.ParameterString;
        }

        public Calibration() { }
    }
}
