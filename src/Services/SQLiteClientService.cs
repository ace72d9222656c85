/*
 * Keeps client records, each an ID and a name, in the SQLite client table. Load reads every row
 * and hands each one to LoadModel. InsertModel, UpdateModel and DeleteModel each write one model
 * through a parameterized command from SQLiteMainDB.NewCommand.
 */
using Xact.MainDB;
using Xact.Models;
using Xact.Services;
using Microsoft.Data.Sqlite;

namespace Xact.Services
{
    #region SQLite
    /// <summary>
    /// Implements IClientService using SQLite
    /// </summary>
    internal class SQLiteClientService : XactService<Client>, IClientService
    {
        protected override void Load()
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "SELECT id, name FROM client";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                        LoadModel(new() { ID = r.GetString(0), Name = r.GetString(1) });
                }
            }
        }

        protected override void InsertModel(Client model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "INSERT INTO client(id, name) VALUES(@id, @name)";
                // Values are bound as parameters rather than spliced into the SQL, so a name
                // containing quotes is stored as it is.
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@name", model.Name);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected override void UpdateModel(Client model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                // Only the name is rewritten; the id is the match key and never changes through an
                // update.
                cmd.CommandText = "UPDATE client SET name=@name WHERE id=@id";
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@name", model.Name);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected override void DeleteModel(Client model)
        {
            using var cmd = SQLiteMainDB.NewCommand();
            // Rows are matched by ID alone; an ID with no row deletes nothing and raises no error.
            cmd.CommandText = "DELETE FROM client WHERE id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }
    #endregion
}
