/*
 * Persists Objective models in the SQLite objective table. Load reads id, enabled, sticky,
 * read_only and magnification for every row and passes each to LoadModel. InsertModel and
 * UpdateModel write only id, enabled and magnification, so sticky and read_only hold whatever the
 * table already has or defaults to. DeleteModel removes a row matched by id.
 */
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services
{
    /// <summary>
    /// Implements IObjectiveService
    /// </summary>
    internal class SQLiteObjectiveService : XactService<Objective>, IObjectiveService
    {
        protected override void Load()
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "SELECT id, enabled, sticky, read_only, magnification FROM objective";
                using (var r = cmd.ExecuteReader())
                {
                    // Columns are read by position: indexes 1 to 3 are the flags read with
                    // GetBoolean and index 4 is magnification read with GetDouble, so the select
                    // list order must stay as written.
                    while (r.Read())
                        LoadModel(new() 
                        {
                            ID = r.GetString(0),
                            IsEnabled = r.GetBoolean(1),
                            IsSticky = r.GetBoolean(2),
                            IsReadOnly = r.GetBoolean(3),
                            Magnification = r.GetDouble(4)
                        });
                }
            }
        }

        protected override void InsertModel(Objective model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "INSERT INTO objective(id, enabled, magnification) VALUES(@id, @enabled, @magnification)";
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
                // Magnification is bound as a double and read back with GetDouble in Load.
                cmd.Parameters.AddWithValue("@magnification", model.Magnification);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected override void UpdateModel(Objective model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                // Only enabled and magnification change; id is the match key.
                cmd.CommandText = "UPDATE objective SET enabled=@enabled, magnification=@magnification WHERE id=@id";
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
                cmd.Parameters.AddWithValue("@magnification", model.Magnification);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected override void DeleteModel(Objective model)
        {
            using var cmd = SQLiteMainDB.NewCommand();
            // Deletion matches on id only; an unknown id removes nothing and raises no error.
            cmd.CommandText = "DELETE FROM objective WHERE id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }
}
