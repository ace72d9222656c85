using System.Collections.Generic;
using System.Linq;
using Xact.Services;

namespace Xact.Models
{
    /// <summary>
    /// The calibration file: exports, imports and the factory calibrations. The list needs its
    /// public setter, since System.Text.Json fills it on import.
    /// </summary>
    public class SarializableCalibrationList
    {
        public List<SarializableCalibration> SarializableCalibrations { get; set; } = new();

        public SarializableCalibrationList() { }
    }

    /// <summary>
    /// The plain form of a calibration. The objective is kept as its magnification, so that the
    /// file finds the objective of the same magnification on whichever machine reads it.
    /// </summary>
    public class SarializableCalibration
    {
        public double ObjectiveMagnification { get; set; }
        public double UnitRealLength { get; set; }
        public double UnitMeasuredLength { get; set; }
        public double SourceResolutionWidth { get; set; }
        public CalibrationMethods CalibrationMethod { get; set; }
        public string ParameterString { get; set; } = "";

        public SarializableCalibration() { }

        public SarializableCalibration(Calibration calibration)
        {
            ObjectiveMagnification = calibration.Objective.Magnification;
            UnitRealLength = calibration.UnitRealLength;
            UnitMeasuredLength = calibration.UnitMeasuredLength;
            SourceResolutionWidth = calibration.SourceResolutionWidth;
            CalibrationMethod = calibration.CalibrationMethod;
            ParameterString = calibration.ParameterString;
        }

        /// <summary>
        /// A new calibration with a new ID. With no objective of that magnification on this
        /// machine, Objective is null.
        /// </summary>
        public Calibration GenerateCalibration()
        {
            return new Calibration()
            {
                Objective = ServiceFactory.ObjectiveService.Models.FirstOrDefault(objective => objective.Magnification == ObjectiveMagnification),
                UnitRealLength = UnitRealLength,
                UnitMeasuredLength = UnitMeasuredLength,
                SourceResolutionWidth = SourceResolutionWidth,
                CalibrationMethod = CalibrationMethod,
                ParameterString = ParameterString
            };
        }
    }
}
