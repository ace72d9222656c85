/*
 * Calibration store that can also look up one calibration by objective, test type and parameter
 * string.
 */
using Xact.Models;

namespace Xact.Services
{
	public interface ICalibrationService : IXactService<Calibration>
	{
		Calibration FindCalibration(Objective objective, TestRecordType testRecordType,
			string parameterString);
	}
}
