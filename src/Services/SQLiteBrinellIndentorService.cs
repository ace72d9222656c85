/*
 * Maps BrinellIndentor models to rows of the brinell_indentor table, using commands from
 * SQLiteMainDB. Load reads every row and passes each to LoadModel. The insert, update and delete
 * overrides each run one parameterized statement keyed by id.
 */
using Microsoft.Data.Sqlite;
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services
{
	class SQLiteBrinellIndentorService : XactService<BrinellIndentor>, IBrinellIndentorService
	{
		protected override void Load()
		{
			using SqliteCommand cmd = SQLiteMainDB.NewCommand();
			cmd.CommandText = "SELECT id, enabled, sticky, read_only, diameter FROM brinell_indentor";
			using SqliteDataReader rdr = cmd.ExecuteReader();
			while (rdr.Read())
			{
				// Reader ordinals follow the SELECT column order, so a change to the column list
				// must be matched here.
				LoadModel(new BrinellIndentor()
				{
					ID = rdr.GetString(0),
					IsEnabled = rdr.GetBoolean(1),
					IsSticky = rdr.GetBoolean(2),
					IsReadOnly = rdr.GetBoolean(3),
					Diameter = rdr.GetDouble(4)
				});
			}
		}

		protected override void InsertModel(BrinellIndentor model)
		{
			using var cmd = SQLiteMainDB.NewCommand();
			// Only id, enabled and diameter are written; sticky and read_only are read on load but
			// not set here or in the update, so they keep whatever value the table gives them.
			cmd.CommandText = "INSERT INTO brinell_indentor(id, enabled, diameter) VALUES(@id, @enabled, @diameter)";
			cmd.Parameters.AddWithValue("@id", model.ID);
			cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
			cmd.Parameters.AddWithValue("@diameter", model.Diameter);
			cmd.Prepare();
			cmd.ExecuteNonQuery();
		}

		protected override void UpdateModel(BrinellIndentor model)
		{
			using var cmd = SQLiteMainDB.NewCommand();
			// The id only selects the row, so an update cannot change a model's id.
			cmd.CommandText = "UPDATE brinell_indentor SET enabled=@enabled, diameter=@diameter WHERE id=@id";
			cmd.Parameters.AddWithValue("@id", model.ID);
			cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
			cmd.Parameters.AddWithValue("@diameter", model.Diameter);
			cmd.Prepare();
			cmd.ExecuteNonQuery();
		}

		protected override void DeleteModel(BrinellIndentor model)
		{
			using var cmd = SQLiteMainDB.NewCommand();
			cmd.CommandText = "DELETE FROM brinell_indentor WHERE id=@id";
			cmd.Parameters.AddWithValue("@id", model.ID);
			cmd.Prepare();
			cmd.ExecuteNonQuery();
		}
	}
}
