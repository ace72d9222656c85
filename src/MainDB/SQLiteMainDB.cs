/*
 * Opens one shared SQLite connection to main.db on first use and brings its schema up to the
 * newest revision before handing it out. The stored revision lives in a row of the xact table;
 * each numbered Updater step changes the schema or seed data and then rewrites that row inside the
 * same transaction, so a step is either fully applied and recorded or not applied at all. Steps
 * run in array order, starting one past the stored revision, and a database whose revision is
 * beyond the array is rejected. Callers get commands through NewCommand or
 * NewCommandWithTransaction, which both go through the lazy Connection property and so trigger the
 * upgrade on their first call.
 */
using Microsoft.Data.Sqlite;
using System.Data.Common;
using System;
using System.Text.RegularExpressions;
using Xact.Controls;

namespace Xact.MainDB
{
	public class SQLiteMainDB
	{
		/// <summary>
		/// Only used here for the DIE call made when the stored revision is too new.
		/// </summary>
		private static XactDiag.Logger Logger = XactDiag.CreateLogger("SQLiteMainDB");
		/// <summary>
		/// The single cached connection shared by every command from this class; it is null until
		/// first access and null again after a failed upgrade step.
		/// </summary>
		private static SqliteConnection? _Connection = null;
		private static SqliteConnection? Connection
		{
			get
			{
				// Once opened and upgraded, the same connection is returned to every caller. This
				// early return also stops recursion, because DBRevision, Apply and NewCommand all
				// read Connection again while the connection is still being set up below.
				if(_Connection != null) return _Connection;
				
				SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder()
				{
					DataSource = XactFiles.DataBaseFile("main.db"),
				};
				// _Connection is assigned before the revision check, so those nested reads of
				// Connection hit the early return instead of opening a second connection.
				_Connection = new SqliteConnection()
				{
					ConnectionString = builder.ConnectionString
				};
				_Connection.Open();
				// This registers the REGEXP function that SQL text can call on this connection.
				// SQLite turns "text REGEXP pattern" into REGEXP(pattern, text), so the pattern
				// comes first. The match ignores case. It is registered before any update runs, so
				// update SQL may use it too.
				_Connection.CreateFunction("REGEXP", (string patern, string input)
					=> Regex.IsMatch(input, patern, RegexOptions.IgnoreCase));

				// Updates.Length - 1 is the highest revision this array can produce (28 with the
				// steps below). A stored value of 29 or more means the schema has revisions with
				// no step here, so it is reported in a critical message box and passed to
				// Logger.DIE.
				if(DBRevision > (Updates.Length - 1))
				{
					string err = "DB belongs to a more recent version of the application.";
					XactMessageBox.Show(
						"Error: " + err + " Program will be shut down!",
						XactMessageBoxTypes.CRITICAL,
						XactMessageBoxButtons.OK);
					Logger.DIE(err);
				}

				// The start is computed once. Example: a fresh file reads -1, so steps 0 through
				// 28 run; a file at revision 25 runs 26, 27 and 28; a file at 28 runs none.
				for(int i = (DBRevision + 1); i < Updates.Length; ++i)
				{
					// Each array slot must hold the step whose Revision equals its index, so a new
					// step goes at the end with the next number. A mismatch stops the upgrade
					// before that step touches the database.
					if(i != Updates[i].Revision) throw new Exception("DB update out of order");

					try
					{
						// Each step commits on its own. If step 27 fails, steps up to 26 stay
						// committed and the next attempt resumes at 27.
						Updates[i].Apply(Connection);
					}
					catch
					{
						// A failed step drops the connection, so the next access opens it again
						// and retries the upgrade instead of running against an outdated schema.
						_Connection.Dispose();
						_Connection = null;
						throw;
					}
				}

				// This class' connection takes ownership of all database wide operations.
				// You MUST NOT use this connection without localy wrapping it in a using()
				// block and a try-catch block. LEAK RESOURCES OTHERWISE!!
				//
				// If you are doing a structural update like adding a table or a column
				// put it in the updates list
				Updates = [];

				// Reached only when every pending step has succeeded. Later calls return at the
				// early check, so they never read the updater array that was emptied just above.
				return _Connection;
			}
		}

		/// <summary>
		/// Reads the db_revision value from the xact table. It returns -1 when the row is absent or
		/// the query throws. On a new, empty file the xact table does not exist yet, so the error
		/// is swallowed and -1 makes the upgrade start at step 0. It reads Connection, so it must
		/// only run once _Connection is set.
		/// </summary>
		private static int DBRevision
		{
			get
			{
				int revision = -1;

				using(var cmd = Connection.CreateCommand())
				{
					try
					{
						cmd.CommandText =
						"""
						SELECT
						    value
						FROM
						    xact
						WHERE
						    key=@key
						""";
						cmd.Parameters.AddWithValue("@key", "db_revision");
						cmd.Prepare();
						using(SqliteDataReader reader = cmd.ExecuteReader())
						{
							// If several db_revision rows existed, the last one read would win;
							// the steps here insert only one, in Updater0.
							while(reader.Read())
							{
								revision = reader.GetInt32(0);
							}
						}
					}
					catch
					{
					}

					return revision;
				}
			}
		}

		/// <summary>
		/// Base for one schema step: a subclass supplies Revision and Run, and Apply wraps them in
		/// a transaction together with the revision bookkeeping.
		/// </summary>
		private abstract class Updater
		{
			/// <summary>
			/// The revision the database is at after this step; it must equal the step's index in
			/// Updates.
			/// </summary>
			public abstract int Revision { get; }

			/// <summary>
			/// Receives a command already bound to the step's transaction. Implementations may
			/// change its text and parameters freely, because Apply reuses the command only after
			/// clearing its parameters.
			/// </summary>
			protected abstract void
			Run(SqliteCommand cmd);

			/// <summary>
			/// Overwrites the single db_revision row with this step's Revision. It depends on the
			/// row Updater0 inserts: with no row, the UPDATE changes nothing and DBRevision keeps
			/// returning -1. The next open would then re-run step 0 against an existing xact table.
			/// </summary>
			private void
			UpdateDBRevision(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				UPDATE
				    xact
				SET
				    value=@value
				WHERE
				    key=@key
				""";

				// Run may have left its own parameters on the shared command, so they are dropped
				// before @key and @value are bound.
				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("@key", "db_revision");
				cmd.Parameters.AddWithValue("@value", Revision);
				cmd.Prepare();
				cmd.ExecuteNonQuery();
			}

			/// <summary>
			/// Runs the step and records its revision in one transaction on con, then commits. Any
			/// exception rolls both back and is rethrown to the upgrade loop.
			/// </summary>
			public void
			Apply(SqliteConnection con)
			{
				using(SqliteTransaction t = con.BeginTransaction())
				{
					try
					{
						// The command comes from NewCommand, which resolves to the same cached
						// connection that the upgrade loop passes in as con.
						using(var cmd = SQLiteMainDB.NewCommand())
						{
							// Microsoft.Data.Sqlite rejects commands on a connection with a
							// pending transaction unless the command carries that transaction, so
							// this must be set before Run executes anything.
							cmd.Transaction = t;
							this.Run(cmd);
							UpdateDBRevision(cmd);
							// Commit comes after the revision update, so a failure before this
							// point leaves neither the schema change nor the new revision number.
							t.Commit();
						}
					}
					catch
					{
						t.Rollback();
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Creates the bookkeeping table and its db_revision row, then the first data table.
		/// </summary>
		private class Updater0 : Updater
		{
			public override int Revision { get; } = 0;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE xact(
				    key TEXT,
				    value TEXT)
				""";
				cmd.ExecuteNonQuery();

				// The row starts at -1; UpdateDBRevision raises it to 0 in the same transaction,
				// so a half-created xact table is never committed.
				cmd.CommandText =
				"""
				INSERT INTO xact(
				    key,
				    value)
				VALUES (
				    @key,
				    @value)
				""";
				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("@key", "db_revision");
				cmd.Parameters.AddWithValue("@value", "-1");
				cmd.Prepare();
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				CREATE TABLE calibration(
				    id TEXT PRIMARY KEY,
				    label TEXT,
				    real_length REAL,
				    measured_length REAL)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		/// <summary>
		/// Upgrading past revision 1 deletes every existing calibration row before
		/// source_resolution is added.
		/// </summary>
		private class Updater1 : Updater
		{
			public override int Revision { get; } = 1;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				DELETE FROM calibration;
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE calibration
				ADD COLUMN
				    source_resolution REAL
				""";
				cmd.ExecuteNonQuery();
			}
		};

		/// <summary>
		/// Adds three tables in one step; if any CREATE fails, none of them remain because the
		/// whole step rolls back.
		/// </summary>
		private class Updater2 : Updater
		{
			public override int Revision { get; } = 2;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE user(
				    id TEXT PRIMARY KEY,
				    name TEXT,
				    user_name TEXT)
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				CREATE TABLE client(
				    id TEXT PRIMARY KEY,
				    name TEXT)
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				CREATE TABLE test_record(
				    id TEXT PRIMARY KEY,
				    test_date TEXT,
				    test_user_id TEXT,
				    test_client_id TEXT,
				    test_type INTEGER,
				    part_name TEXT,
				    test_name TEXT,
				    low_limit REAL,
				    high_limit REAL)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater3 : Updater
		{
			public override int Revision { get; } = 3;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE vickers_sample(
				    id TEXT PRIMARY KEY,
				    test_record_id TEXT,
				    sample_number INTEGER,
				    result REAL,
				    load_id TEXT,
				    dimention REAL)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater4 : Updater
		{
			public override int Revision { get; } = 4;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				ALTER TABLE user ADD COLUMN password TEXT
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE user ADD COLUMN flags_a TEXT
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater5 : Updater
		{
			public override int Revision { get; } = 5;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE test_load(
				    id TEXT PRIMARY KEY,
				    enabled INTEGER,
				    label TEXT,
				    load REAL,
				    type INTEGER)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater6 : Updater
		{
			public override int Revision { get; } = 6;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE company_profile(
				    id TEXT PRIMARY KEY,
				    enabled INTEGER,
				    name TEXT,
				    address TEXT,
				    city TEXT,
				    state TEXT,
				    country TEXT,
				    postal_code TEXT,
				    email TEXT,
				    www TEXT,
				    phone TEXT,
				    fax TEXT)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater7 : Updater
		{
			public override int Revision { get; } = 7;

			protected override void
			Run(SqliteCommand cmd)
			{
				// Dropping a column relies on the SQLite library accepting ALTER TABLE ... DROP
				// COLUMN; if it fails, the step rolls back and the database stays at revision 6.
				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample DROP COLUMN sample_number
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater8 : Updater
		{
			public override int Revision { get; } = 8;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE toup_cam_config(
				    id TEXT PRIMARY KEY,
				    label TEXT,
				    is_auto_exp_enabled INTEGER,
				    auto_exp_target INTEGER,
				    is_flipped_vertically INTEGER,
				    is_flipped_horizontally INTEGER,
				    temperature INTEGER,
				    tint INTEGER)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater9 : Updater
		{
			public override int Revision { get; } = 9;

			protected override void
			Run(SqliteCommand cmd)
			{
				// Each DEFAULT 0.0 is also the value that existing vickers_sample rows get for the
				// new column.
				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN reticle_pos_left REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN reticle_pos_top REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN reticle_pos_right REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN reticle_pos_bottom REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN visual_rotation_angle REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater10 : Updater
		{
			public override int Revision { get; } = 10;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN visual_rotation_origin_x REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE vickers_sample ADD COLUMN visual_rotation_origin_y REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater11 : Updater
		{
			public override int Revision { get; } = 11;

			protected override void
			Run(SqliteCommand cmd)
			{
				// Existing camera config rows take these defaults: contrast, hue and brightness 0,
				// saturation 128 and gamma 100.
				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN contrast INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN hue INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN saturation INTEGER DEFAULT 128
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN brightness INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN gamma INTEGER DEFAULT 100
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater12 : Updater
		{
			public override int Revision { get; } = 12;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE dynamic_label(
				    id TEXT PRIMARY KEY,
				    lookup_code TEXT,
				    text TEXT)
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				INSERT INTO dynamic_label(
				    id,
				    lookup_code,
				    text)
				VALUES (
				    @id,
				    @lookup_code,
				    @text)
				""";
				cmd.Parameters.Clear();
				// Seed rows use fixed ids, so every upgraded database has the same keys for these
				// labels.
				cmd.Parameters.AddWithValue("@id", "17a00c7ad2f44b6b87946a34cba076be");
				cmd.Parameters.AddWithValue("@lookup_code", "TEST_ID");
				cmd.Parameters.AddWithValue("@text", "Test ID");
				cmd.Prepare();
				cmd.ExecuteNonQuery();

				// The same INSERT text is reused for the second row; only the parameters are
				// cleared and rebound.
				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("@id", "db452ef7fd2747a290515e629e9040ef");
				cmd.Parameters.AddWithValue("@lookup_code", "PART_ID");
				cmd.Parameters.AddWithValue("@text", "Part ID");
				cmd.Prepare();
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater13 : Updater
		{
			public override int Revision { get; } = 13;

			protected override void
			Run(SqliteCommand cmd)
			{
				// Later inserts into test_load, such as those in Updater20, name their columns and
				// leave out label.
				cmd.CommandText =
				"""
				ALTER TABLE test_load DROP COLUMN label
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater14 : Updater
		{
			public override int Revision { get; } = 14;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				ALTER TABLE calibration ADD COLUMN method INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater15 : Updater
		{
			public override int Revision { get; } = 15;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE objective(
				    id TEXT PRIMARY KEY,
				    enabled INTEGER,
				    magnification REAL DEFAULT 1.0)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater16 : Updater
		{
			public override int Revision { get; } = 16;

			protected override void
			Run(SqliteCommand cmd)
			{
				// The old label column is dropped first, then objective_id is added; both roll
				// back together on failure.
				cmd.CommandText =
				"""
				ALTER TABLE calibration DROP COLUMN label
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE calibration ADD COLUMN objective_id TEXT DEFAULT ""
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater17 : Updater
		{
			public override int Revision { get; } = 17;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE xact_config(
				    id TEXT PRIMARY KEY,
				    auto_signin_user_id TEXT)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater18 : Updater
		{
			public override int Revision { get; } = 18;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				CREATE TABLE brinell_indentor(
				    id TEXT PRIMARY KEY,
				    enabled INTEGER,
				    diameter REAL)
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater19 : Updater
		{
			public override int Revision { get; } = 19;

			protected override void
			Run(SqliteCommand cmd)
			{
				// Adds sticky and read_only to the three lookup tables. Existing rows get 0, while
				// the rows Updater20 seeds set both to true.
				cmd.CommandText =
				"""
				ALTER TABLE test_load ADD COLUMN sticky INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE test_load ADD COLUMN read_only INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE objective ADD COLUMN sticky INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE objective ADD COLUMN read_only INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE brinell_indentor ADD COLUMN sticky INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE brinell_indentor ADD COLUMN read_only INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater20 : Updater
		{
			public override int Revision { get; } = 20;
			/// <summary>
			/// Holds the command that Run receives, so the insert helpers below execute inside the
			/// step's transaction. The helpers work only after Run has assigned it.
			/// </summary>
			private SqliteCommand Cmd;

			/// <summary>
			/// Inserts one enabled, read-only, sticky indentor row. Microsoft.Data.Sqlite stores
			/// the bool value true as the integer 1.
			/// </summary>
			private void
			InsertBrinellIndentor(string id, double diameter)
			{
				Cmd.CommandText =
				"""
				INSERT INTO brinell_indentor(id, enabled, read_only, sticky, diameter) VALUES(@id, @enabled, @read_only, @sticky, @diameter)
				""";
				Cmd.Parameters.Clear();
				Cmd.Parameters.AddWithValue("@id", id);
				Cmd.Parameters.AddWithValue("@enabled", true);
				Cmd.Parameters.AddWithValue("@read_only", true);
				Cmd.Parameters.AddWithValue("@sticky", true);
				Cmd.Parameters.AddWithValue("@diameter", diameter);
				Cmd.Prepare();
				Cmd.ExecuteNonQuery();
			}

			/// <summary>
			/// Same pattern as InsertBrinellIndentor, for test_load. type is stored as given, and
			/// Run passes the values 1, 2 and 3.
			/// </summary>
			private void
			InsertTestLoad(string id, int type, double load)
			{
				Cmd.CommandText =
				"""
				INSERT INTO test_load(id, enabled, read_only, sticky, load, type) VALUES(@id, @enabled, @read_only, @sticky, @load, @type)
				""";
				Cmd.Parameters.Clear();
				Cmd.Parameters.AddWithValue("@id", id);
				Cmd.Parameters.AddWithValue("@enabled", true);
				Cmd.Parameters.AddWithValue("@read_only", true);
				Cmd.Parameters.AddWithValue("@sticky", true);
				Cmd.Parameters.AddWithValue("@load", load);
				Cmd.Parameters.AddWithValue("@type", type);
				Cmd.Prepare();
				Cmd.ExecuteNonQuery();
			}

			/// <summary>
			/// Same pattern again for objective; the magnification given replaces the column's
			/// DEFAULT 1.0 from Updater15.
			/// </summary>
			private void
			InsertObjective(string id, double magnification)
			{
				Cmd.CommandText =
				"""
				INSERT INTO objective(id, enabled, read_only, sticky, magnification) VALUES(@id, @enabled, @read_only, @sticky, @magnification)
				""";
				Cmd.Parameters.Clear();
				Cmd.Parameters.AddWithValue("@id", id);
				Cmd.Parameters.AddWithValue("@enabled", true);
				Cmd.Parameters.AddWithValue("@read_only", true);
				Cmd.Parameters.AddWithValue("@sticky", true);
				Cmd.Parameters.AddWithValue("@magnification", magnification);
				Cmd.Prepare();
				Cmd.ExecuteNonQuery();
			}

			protected override void
			Run(SqliteCommand cmd)
			{
				this.Cmd = cmd;

				// These ids are fixed because Updater23 refers to them. For example, indentor
				// a65131d7... (diameter 10.0) is paired there with load ac692ea3... (type 1, load
				// 3000.0).
				InsertBrinellIndentor("e2736d8cc1fd4d2ebea7ff53d704aed8", 1.0);
				InsertBrinellIndentor("ed45b6da8eb44a6f97bd4d304583e9c8", 2.5);
				InsertBrinellIndentor("dbdf877ef7764f1c9500ea33b9899665", 5.0);
				InsertBrinellIndentor("a65131d79a834660b75849c0670412a9", 10.0);

				// Type 1 loads; their ids are the load_id values used by brinell_test_method in
				// Updater23.
				InsertTestLoad("8b172074ed054814b1aa071323dbc89a", 1, 1.0);
				InsertTestLoad("9279eb44cf6b420fb396d9586e9c68a3", 1, 2.5);
				InsertTestLoad("8b3cca87bc5d418fa12745a4201048b2", 1, 5.0);
				InsertTestLoad("f3041b4f74954bd4aba630af6aa4fd21", 1, 6.25);
				InsertTestLoad("1712ce009ac74979844dc91c6476803d", 1, 10.0);
				InsertTestLoad("f4c11f320f344b82a9d2bdb83bc11ac7", 1, 15.625);
				InsertTestLoad("05d0c49773ea4af9a3a7312999b61a64", 1, 25.0);
				InsertTestLoad("f3783b7b5f8f42528f1d299df7a3ad7f", 1, 30.0);
				InsertTestLoad("37cdd27bb5754e038e67212f62ecf0c5", 1, 31.25);
				InsertTestLoad("e5fc071582444a4d9aa449cba39e4b96", 1, 62.5);
				InsertTestLoad("18786438feec4fa2bb3aaa4c7f4502b4", 1, 100.0);
				InsertTestLoad("e67eb1b22ccb4f099b4c3c75d3bd551a", 1, 125.0);
				InsertTestLoad("05da3aa148c64fe0893e52ff6aba7427", 1, 187.5);
				InsertTestLoad("de1a5f0620ae4547b4ef2052cd9ed50f", 1, 250.0);
				InsertTestLoad("84dce97d78514335b81b75e1fb695f19", 1, 500.0);
				InsertTestLoad("bd004d321e8f44189dcc2d0ad8a7fe12", 1, 750.0);
				InsertTestLoad("ece08d60c6e24918a5eb06fe482d9703", 1, 1000.0);
				InsertTestLoad("1cba42ab0d784adda7d0fd3339deb0b2", 1, 1500.0);
				InsertTestLoad("ac692ea3b5b84c64b69502284ba9e7e7", 1, 3000.0);

				// Types 1, 2 and 3 each have their own row with load 1.0, under different ids, so
				// a load is told apart by id rather than by value.
				InsertTestLoad("494282cf1845468499b773db0f6b9af3", 2, 0.01);
				InsertTestLoad("a5e4b0c8752d4747a62703c5a59a2ef0", 2, 0.015);
				InsertTestLoad("e3206a2254294be58aab7b6b706117ea", 2, 0.02);
				InsertTestLoad("b65fc76055224acb887d949f00e0bf56", 2, 0.025);
				InsertTestLoad("a86241bf415241478f1c676b8fb32062", 2, 0.05);
				InsertTestLoad("dfec36c308264012a516d3e9148e1d02", 2, 0.1);
				InsertTestLoad("01cd5772c8714ae0bcccb7bf97bddce8", 2, 0.2);
				InsertTestLoad("8a0cc4a0231b442e883ceddea37b93bc", 2, 0.3);
				InsertTestLoad("3cf52145826f465d86978498ab8f486e", 2, 0.5);
				InsertTestLoad("a6014db8e77642d683066f1055bf7883", 2, 1.0);
				InsertTestLoad("22360df6fba940119e3e89ae48fd3c67", 2, 2.0);
				InsertTestLoad("c3aadfa8dd0a43bf927d16d79d5c015a", 2, 3.0);
				InsertTestLoad("c5832a0c473f4d1e9628853e3f58e188", 2, 5.0);
				InsertTestLoad("488e00091cfa48ca89cbe47fd265079e", 2, 10.0);
				InsertTestLoad("2cc5853988384e60ac7c0c88e4dd7d37", 2, 20.0);
				InsertTestLoad("3c2c7d4ab0394403b53e86c05cd770ab", 2, 30.0);
				InsertTestLoad("38ab11caa870421aa6d31d020f9c2496", 2, 50.0);
				InsertTestLoad("3653d2e52d20477b8bfc8b41b7a084ef", 2, 100.0);

				InsertTestLoad("2623f0ed3cc44508a33bb71d8a241843", 3, 0.01);
				InsertTestLoad("6eab29b6afac4dbc8ae17c0c8b813096", 3, 0.015);
				InsertTestLoad("7508a882a91e4537ad02d830fa81b433", 3, 0.02);
				InsertTestLoad("d2c96a2edd7144868be6b9735a1fed92", 3, 0.025);
				InsertTestLoad("b9c64e938f614cea99a200dab0cba738", 3, 0.05);
				InsertTestLoad("3cacc8a544fb46268ef28c4251e023c7", 3, 0.1);
				InsertTestLoad("2378626242a143f3ab25f0e931236586", 3, 0.2);
				InsertTestLoad("433a56a331384daf901796d3108e225a", 3, 0.3);
				InsertTestLoad("344711db95474e5b9b48656d9126c914", 3, 0.5);
				InsertTestLoad("42e4af38e68c4cc0b705b45959f13e67", 3, 1.0);
				InsertTestLoad("8d4c809cf4b249fa9d295ba24e6b5600", 3, 2.0);
				InsertTestLoad("2e40e8a24a564ddb9ef04b22fb5a8268", 3, 3.0);

				InsertObjective("e45c0ecff4a84944977c02d1a551fb00", 2.5);
				InsertObjective("f797a296b80445cabaa0c2ea8c830180", 5.0);
				InsertObjective("de8ea2e1a51f4969886805289bc44875", 10.0);
				InsertObjective("9a552bdd0784425e9e01ffd774aa4063", 20.0);
				InsertObjective("f7ff1d9409044bd3af7b6319d7aed8ed", 25.0);
				InsertObjective("5b92046b2ba74ee98d3a496e88b684fe", 40.0);
				InsertObjective("ef60c5a50b9a49d39a8bf8f1dcea647e", 60.0);
				InsertObjective("587db2d76e794651a7f2af22e4ea4dd3", 80.0);
			}
		};

		private class Updater21 : Updater
		{
			public override int Revision { get; } = 21;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				ALTER TABLE calibration
				ADD COLUMN
				    parameter_string TEXT
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater22 : Updater
		{
			public override int Revision { get; } = 22;

			protected override void
			Run(SqliteCommand cmd)
			{
				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN live_res_idx INTEGER DEFAULT 1
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN still_res_idx INTEGER DEFAULT 1
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater23 : Updater
		{
			public override int Revision { get; } = 23;
			/// <summary>
			/// Set by Run, like the Cmd field in Updater20, so the helper inserts into the table
			/// that Run has just created within the same transaction.
			/// </summary>
			SqliteCommand Cmd;

			/// <summary>
			/// The parameter identor_id is stored in the column indentor_id. The table has no
			/// foreign keys, so a mismatched id is inserted without error; the ids passed in Run
			/// must match rows from Updater20.
			/// </summary>
			private void
			InsertBrinellTestMethod(string id, string identor_id, string load_id)
			{
				Cmd.CommandText =
				"""
				INSERT INTO brinell_test_method(id, enabled, indentor_id, load_id) VALUES(@id, @enabled, @indentor_id, @load_id)
				""";
				Cmd.Parameters.Clear();
				Cmd.Parameters.AddWithValue("@id", id);
				Cmd.Parameters.AddWithValue("@enabled", true);
				Cmd.Parameters.AddWithValue("@indentor_id", identor_id);
				Cmd.Parameters.AddWithValue("@load_id", load_id);
				Cmd.Prepare();
				Cmd.ExecuteNonQuery();
			}

			protected override void
			Run(SqliteCommand cmd)
			{
				this.Cmd = cmd;

				cmd.CommandText =
				"""
				CREATE TABLE brinell_test_method(
				    id TEXT PRIMARY KEY,
				    enabled INTEGER,
				    indentor_id TEXT,
				    load_id TEXT)
				""";
				cmd.ExecuteNonQuery();

				// Grouped by indentor: a65131d7... (10.0) gets six loads, from 3000.0 down to
				// 100.0; dbdf877e... (5.0) gets 750.0 down to 25.0; ed45b6da... (2.5) gets 187.5
				// down to 6.25; e2736d8c... (1.0) gets 30.0 down to 1.0. All of them are type 1
				// loads.
				InsertBrinellTestMethod("071f0aee01b84705950f91f5ac52fc57", "a65131d79a834660b75849c0670412a9", "ac692ea3b5b84c64b69502284ba9e7e7");
				InsertBrinellTestMethod("2594c97ed075484cb500185c38a29225", "a65131d79a834660b75849c0670412a9", "1cba42ab0d784adda7d0fd3339deb0b2");
				InsertBrinellTestMethod("6c77485f5f554dcc920139e7addf4b7f", "a65131d79a834660b75849c0670412a9", "ece08d60c6e24918a5eb06fe482d9703");
				InsertBrinellTestMethod("d6cac08a110547fe899267ed7746a9a0", "a65131d79a834660b75849c0670412a9", "84dce97d78514335b81b75e1fb695f19");
				InsertBrinellTestMethod("2fd2b792060f4e8d938f9f79b8565636", "a65131d79a834660b75849c0670412a9", "de1a5f0620ae4547b4ef2052cd9ed50f");
				InsertBrinellTestMethod("694ab1b66995409c9ee9ca6ee599c847", "a65131d79a834660b75849c0670412a9", "18786438feec4fa2bb3aaa4c7f4502b4");

				InsertBrinellTestMethod("6656f42e758447878cb7fbb88d0a50b1", "dbdf877ef7764f1c9500ea33b9899665", "bd004d321e8f44189dcc2d0ad8a7fe12");
				InsertBrinellTestMethod("1c6d6304ff384c8299048987d56fbc2d", "dbdf877ef7764f1c9500ea33b9899665", "de1a5f0620ae4547b4ef2052cd9ed50f");
				InsertBrinellTestMethod("9d415ae5c7144243b66434bb7dc54378", "dbdf877ef7764f1c9500ea33b9899665", "e67eb1b22ccb4f099b4c3c75d3bd551a");
				InsertBrinellTestMethod("0c0b3311263f4eae93951ce4fcf4d211", "dbdf877ef7764f1c9500ea33b9899665", "e5fc071582444a4d9aa449cba39e4b96");
				InsertBrinellTestMethod("4c40a0e6057445aa8731aeed48058b61", "dbdf877ef7764f1c9500ea33b9899665", "05d0c49773ea4af9a3a7312999b61a64");

				InsertBrinellTestMethod("895513ccc5184aa890c00e4b622304fe", "ed45b6da8eb44a6f97bd4d304583e9c8", "05da3aa148c64fe0893e52ff6aba7427");
				InsertBrinellTestMethod("178fadf1bd3f4db380b0c49bedbae740", "ed45b6da8eb44a6f97bd4d304583e9c8", "e5fc071582444a4d9aa449cba39e4b96");
				InsertBrinellTestMethod("d3bdea25298046e8b5b0299482f93fd7", "ed45b6da8eb44a6f97bd4d304583e9c8", "37cdd27bb5754e038e67212f62ecf0c5");
				InsertBrinellTestMethod("e5c4f5918f9648ef8122494e62b9345c", "ed45b6da8eb44a6f97bd4d304583e9c8", "f4c11f320f344b82a9d2bdb83bc11ac7");
				InsertBrinellTestMethod("d09a6455eff242289d7476988a1aeb92", "ed45b6da8eb44a6f97bd4d304583e9c8", "f3041b4f74954bd4aba630af6aa4fd21");

				InsertBrinellTestMethod("e3b674cb87664f8fbc95fc1701436614", "e2736d8cc1fd4d2ebea7ff53d704aed8", "f3783b7b5f8f42528f1d299df7a3ad7f");
				InsertBrinellTestMethod("68aae01d6f694808b3cba9e588114852", "e2736d8cc1fd4d2ebea7ff53d704aed8", "1712ce009ac74979844dc91c6476803d");
				InsertBrinellTestMethod("c1f66b3672dd4192bb55cad65b66ec1a", "e2736d8cc1fd4d2ebea7ff53d704aed8", "8b3cca87bc5d418fa12745a4201048b2");
				InsertBrinellTestMethod("14d24181527746d0bdd465886dec8171", "e2736d8cc1fd4d2ebea7ff53d704aed8", "9279eb44cf6b420fb396d9586e9c68a3");
				InsertBrinellTestMethod("f72e83603ef44c7dad9ff1c770bef919", "e2736d8cc1fd4d2ebea7ff53d704aed8", "8b172074ed054814b1aa071323dbc89a");
			}
		};

		private class Updater24 : Updater
		{
			public override int Revision { get; } = 24;
			
			protected override void
			Run(SqliteCommand cmd)
			{
				// Prefixes the text for methods 2, 3 and 4. A row with method 2 and
				// parameter_string X becomes HV X, while a NULL parameter_string stays NULL,
				// because || with NULL yields NULL. Running it twice would add the prefix twice;
				// the revision row committed with it keeps it from running again.
				cmd.CommandText =
				"""
				UPDATE calibration SET parameter_string = "HV " || parameter_string WHERE method = 2
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				UPDATE calibration SET parameter_string = "HK " || parameter_string WHERE method = 3
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				UPDATE calibration SET parameter_string = "HBW " || parameter_string WHERE method = 4
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater25 : Updater
		{
			public override int Revision { get; } = 25;
			
			protected override void
			Run(SqliteCommand cmd)
			{
				// Existing test_record rows get serial_no 1.
				cmd.CommandText =
				"""
				ALTER TABLE test_record ADD COLUMN serial_no INTEGER DEFAULT 1
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater26 : Updater
		{
			public override int Revision { get; } = 26;
			
			protected override void
			Run(SqliteCommand cmd)
			{
				// The column is added under the old table name, and the rename carries it over.
				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config ADD COLUMN device_name TEXT DEFAULT ""
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE toup_cam_config RENAME TO mii_cam_config
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater27 : Updater
		{
			public override int Revision { get; } = 27;
			
			protected override void
			Run(SqliteCommand cmd)
			{
				// Relies on Updater26 having renamed the table to mii_cam_config. From step 27 on,
				// SQL written against this schema must use touptek_config.
				cmd.CommandText =
				"""
				ALTER TABLE mii_cam_config RENAME TO touptek_config
				""";
				cmd.ExecuteNonQuery();
			}
		};

		private class Updater28 : Updater
		{
			public override int Revision { get; } = 28;
			
			protected override void
			Run(SqliteCommand cmd)
			{
				// Existing test_record rows get sequential 0 and sample_gap 0.0.
				cmd.CommandText =
				"""
				ALTER TABLE test_record ADD COLUMN sequential INTEGER DEFAULT 0
				""";
				cmd.ExecuteNonQuery();

				cmd.CommandText =
				"""
				ALTER TABLE test_record ADD COLUMN sample_gap REAL DEFAULT 0.0
				""";
				cmd.ExecuteNonQuery();
			}
		};
		
		/// <summary>
		/// The ordered list of steps: index i must hold the step with Revision i. Adding a step
		/// means appending the next UpdaterN here. The array is emptied once the first upgrade
		/// succeeds.
		/// </summary>
		private static Updater[] Updates =
		[
			new Updater0(),
			new Updater1(),
			new Updater2(),
			new Updater3(),
			new Updater4(),
			new Updater5(),
			new Updater6(),
			new Updater7(),
			new Updater8(),
			new Updater9(),
			new Updater10(),
			new Updater11(),
			new Updater12(),
			new Updater13(),
			new Updater14(),
			new Updater15(),
			new Updater16(),
			new Updater17(),
			new Updater18(),
			new Updater19(),
			new Updater20(),
			new Updater21(),
			new Updater22(),
			new Updater23(),
			new Updater24(),
			new Updater25(),
			new Updater26(),
			new Updater27(),
			new Updater28(),
		];

		/// <summary>
		/// No instances are made; all access goes through the static members.
		/// </summary>
		private SQLiteMainDB() { }
		/// <summary>
		/// Returns a new command on the shared connection, opening and upgrading the database on
		/// the first call. The caller disposes the command; the connection stays open for later
		/// callers.
		/// </summary>
		public static SqliteCommand
		NewCommand()
		{
			return Connection.CreateCommand();
		}

		/// <summary>
		/// Starts a transaction on the shared connection and attaches it to the returned command.
		/// The caller must commit or roll back through cmd.Transaction and then dispose it.
		/// Microsoft.Data.Sqlite does not allow nested transactions, so a second call before that
		/// throws. While the transaction is pending, any command that does not carry it fails on
		/// execute.
		/// </summary>
		public static SqliteCommand
		NewCommandWithTransaction()
		{
			var cmd = NewCommand();
			cmd.Transaction = Connection.BeginTransaction();
			return cmd;
		}
	}
}
