/*
 * Persists TestLoad models in the SQLite test_load table, limited to one test type chosen when the
 * service is constructed. Each instance sees only rows whose type column equals the integer value
 * of its TestType, writes that type into the Method of every model it loads, and stores it in
 * every row it inserts. Update and delete match rows by id alone, without checking the type.
 */
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services
{
    /// <summary>
    /// Implements ITestLoadService
    /// </summary>
    internal class SQLiteTestLoadService : XactService<TestLoad>, ITestLoadService
    {
        /// <summary>
        /// Fixed for the instance's lifetime, so each test type needs its own service instance.
        /// </summary>
        public TestRecordType TestType { get; }

        public SQLiteTestLoadService(TestRecordType TestType)
        {
            this.TestType = TestType;
        }

        protected override void Load()
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "SELECT id, enabled, sticky, read_only, load FROM test_load WHERE type=@type";
                // The enum is bound as its integer value, so renumbering TestRecordType members
                // would match existing rows to a different type.
                cmd.Parameters.AddWithValue("@type", (int)TestType);
                cmd.Prepare();

                using (var r = cmd.ExecuteReader())
                {
                    // Method comes from the service rather than the row, because the type column
                    // is only used as a filter and is not selected.
                    while (r.Read())
                        LoadModel(new()
                        {
                            ID = r.GetString(0),
                            IsEnabled = r.GetBoolean(1),
                            IsSticky = r.GetBoolean(2),
                            IsReadOnly = r.GetBoolean(3),
                            Load = r.GetDouble(4),
                            Method = TestType
                        });
                }
            }
        }

        protected override void InsertModel(TestLoad model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "INSERT INTO test_load(id, enabled, load, type) VALUES(@id, @enabled, @load, @type)";
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
                cmd.Parameters.AddWithValue("@load", model.Load);
                // The type comes from the service, not from model.Method, so a model inserted here
                // always lands under this instance's test type.
                cmd.Parameters.AddWithValue("@type", (int)TestType);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected override void UpdateModel(TestLoad model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                // The type column is not changed, so an update never moves a row to another test
                // type.
                cmd.CommandText = "UPDATE test_load SET enabled=@enabled, load=@load WHERE id=@id";
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
                cmd.Parameters.AddWithValue("@load", model.Load);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected override void DeleteModel(TestLoad model)
        {
            using var cmd = SQLiteMainDB.NewCommand();
            cmd.CommandText = "DELETE FROM test_load WHERE id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }
}
