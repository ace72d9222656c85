/*
 * Stores Calibration models in the calibration table and chooses which calibration applies to an
 * objective and test type. Load resolves each row's objective through
 * ServiceFactory.ObjectiveService, so that service must be able to return the stored objective id.
 * UpdateInstead looks for an existing calibration with the same magnification, method and
 * parameter string; when one exists, the new values are copied into it and that calibration is
 * returned. The public FindCalibration maps a test record type to its block method and, when no
 * exact match exists, falls back to a micrometer calibration at the same magnification.
 */
using Microsoft.Data.Sqlite;
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services
{
	class SQLiteCalibrationService : XactService<Calibration>, ICalibrationService
	{
		protected override void Load()
		{
			using SqliteCommand cmd = SQLiteMainDB.NewCommand();
			cmd.CommandText = "SELECT id, objective_id, real_length, measured_length, source_resolution, method, parameter_string FROM calibration";
			using SqliteDataReader rdr = cmd.ExecuteReader();
			while (rdr.Read())
			{
				LoadModel(new Calibration()
				{
					ID = rdr.GetString(0),
					Objective = ServiceFactory.ObjectiveService.Get(rdr.GetString(1)),
					UnitRealLength = rdr.GetDouble(2),
					UnitMeasuredLength = rdr.GetDouble(3),
					SourceResolutionWidth = rdr.GetDouble(4),
					CalibrationMethod = (CalibrationMethods)rdr.GetInt32(5),
					ParameterString = rdr.GetString(6)
				});
			}

		}

		protected override Calibration UpdateInstead(Calibration model)
		{
			// The lookup runs without fallback, so only an exact method and parameter match is
			// reused; a null return leaves the model to be handled as new.
			if (FindCalibration(model.Objective, model.CalibrationMethod, model.ParameterString, false) is Calibration calibration)
			{
				calibration.CopyFrom(model);
				return calibration;
			}
			return null;
		}

		protected override void InsertModel(Calibration model)
		{
			using var cmd = SQLiteMainDB.NewCommand();
			cmd.CommandText = @"INSERT INTO calibration(
    id,
    objective_id,
    real_length,
    measured_length,
    source_resolution,
    method,
    parameter_string)
VALUES(
    @id,
    @objective_id,
    @real_length,
    @measured_length,
    @source_resolution,
    @method,
    @parameter_string)";
			cmd.Parameters.AddWithValue("@id", model.ID);
			// A calibration without an objective is stored with an empty objective id.
			cmd.Parameters.AddWithValue("@objective_id", model.Objective != null ? model.Objective.ID : "");
			cmd.Parameters.AddWithValue("@real_length", model.UnitRealLength);
			cmd.Parameters.AddWithValue("@measured_length", model.UnitMeasuredLength);
			cmd.Parameters.AddWithValue("@source_resolution", model.SourceResolutionWidth);
			cmd.Parameters.AddWithValue("@method", (int)model.CalibrationMethod);
			cmd.Parameters.AddWithValue("@parameter_string", model.ParameterString);
			cmd.Prepare();
			cmd.ExecuteNonQuery();
		}

		protected override void UpdateModel(Calibration model)
		{
			using var cmd = SQLiteMainDB.NewCommand();
			cmd.CommandText = @"UPDATE calibration SET
    objective_id=@objective_id,
    real_length=@real_length,
    measured_length=@measured_length,
    source_resolution=@source_resolution,
    method=@method,
    parameter_string=@parameter_string
WHERE
    id=@id";
			cmd.Parameters.AddWithValue("@id", model.ID);
			cmd.Parameters.AddWithValue("@objective_id", model.Objective.ID);
			cmd.Parameters.AddWithValue("@real_length", model.UnitRealLength);
			cmd.Parameters.AddWithValue("@measured_length", model.UnitMeasuredLength);
			cmd.Parameters.AddWithValue("@source_resolution", model.SourceResolutionWidth);
			cmd.Parameters.AddWithValue("@method", (int)model.CalibrationMethod);
			cmd.Parameters.AddWithValue("@parameter_string", model.ParameterString);
			cmd.Prepare();
			cmd.ExecuteNonQuery();
		}

		protected override void DeleteModel(Calibration model)
		{
			using var cmd = SQLiteMainDB.NewCommand();
			cmd.CommandText = "DELETE FROM calibration WHERE id=@id";
			cmd.Parameters.AddWithValue("@id", model.ID);
			cmd.Prepare();
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Objectives are matched by magnification, not by identity. Example with models [A: 10x
		/// MICROMETER, B: 10x VICKERS_BLOCK "HV1"]: a request for 10x VICKERS_BLOCK "HV10" finds no
		/// exact match and returns A when withFallback is true, or null when it is false. When
		/// several micrometer calibrations share the magnification, the fallback is the last one
		/// enumerated.
		/// </summary>
		private Calibration FindCalibration(Objective objective, CalibrationMethods calibrationMethod, string parameterString, bool withFallback)
		{
			Calibration FallbackCalibration = null;
			foreach (var calibration in EnabledModels)
			{
				if (calibration.Objective.Magnification == objective.Magnification)
				{
					if (calibration.CalibrationMethod == CalibrationMethods.MICROMETER)
					{
						FallbackCalibration = calibration;
					}
					if (calibration.CalibrationMethod == calibrationMethod)
					{
						if (calibration.ParameterString == parameterString)
							return calibration;
					}
				}
			}
			return withFallback ? FallbackCalibration : null;
		}

		/// <summary>
		/// Test types without a block method map to MICROMETER, so a lookup for them matches
		/// micrometer calibrations directly.
		/// </summary>
		static internal CalibrationMethods BlockCalibrationMethod(TestRecordType testRecordType)
		{
			return testRecordType switch
			{
				TestRecordType.BRINELL => CalibrationMethods.BRINELL_BLOCK,
				TestRecordType.KNOOP => CalibrationMethods.KNOOP_BLOCK,
				TestRecordType.VICKERS => CalibrationMethods.VICKERS_BLOCK,
				_ => CalibrationMethods.MICROMETER
			};
		}

		/// <summary>
		/// The public lookup always allows the micrometer fallback, so it can return a calibration
		/// of a method other than the one requested.
		/// </summary>
		public Calibration FindCalibration(Objective objective, TestRecordType testRecordType, string parameterString)
		{
			return FindCalibration(objective, BlockCalibrationMethod(testRecordType), parameterString, true);
		}
	}

}
