/*
 * Queries the main database through SQLiteMainDB.NewCommand and checks what the services depend
 * on: the revision row, each table's columns, the seed rows and the REGEXP function. All tests in
 * the class share one MainDbMovedAside fixture and run only SELECT statements.
 */
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Xact;
using Xact.MainDB;
using Xunit;

namespace Xact.Tests;

/// <summary>
/// The schema that the connection builds on a fresh main.db, as the services read it.
/// </summary>
public class DatabaseTests : IClassFixture<MainDbMovedAside>
{
    /// <summary>
    /// Runs one query and returns the first column of each row as text, so tests compare plain
    /// strings. Parameters are bound by name, and a query with no rows gives an empty list.
    /// </summary>
    private static List<string> Column(string sql, params (string, object)[] parameters)
    {
        using SqliteCommand cmd = SQLiteMainDB.NewCommand();
        cmd.CommandText = sql;
        foreach (var (name, value) in parameters)
            cmd.Parameters.AddWithValue(name, value);
        var values = new List<string>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
            values.Add(reader.GetValue(0).ToString()!);
        return values;
    }

    [Fact]
    public void FreshDatabaseIsBroughtToTheLastRevision()
    {
        // The revision is kept as a key/value row and read back as text, so a fresh database must
        // end at exactly "28".
        Assert.Equal(["28"], Column("SELECT value FROM xact WHERE key='db_revision'"));
    }

    [Theory]
    [InlineData("calibration", "id objective_id real_length measured_length source_resolution method parameter_string")]
    [InlineData("user", "id name user_name password flags_a")]
    [InlineData("client", "id name")]
    [InlineData("test_record", "id test_date test_user_id test_client_id test_type part_name test_name serial_no low_limit high_limit sequential sample_gap")]
    [InlineData("vickers_sample", "id test_record_id result load_id dimention reticle_pos_left reticle_pos_top reticle_pos_right reticle_pos_bottom visual_rotation_angle visual_rotation_origin_x visual_rotation_origin_y")]
    [InlineData("test_load", "id enabled sticky read_only load type")]
    [InlineData("objective", "id enabled sticky read_only magnification")]
    [InlineData("brinell_indentor", "id enabled sticky read_only diameter")]
    [InlineData("brinell_test_method", "id enabled indentor_id load_id")]
    [InlineData("company_profile", "id enabled name address city state country postal_code email www phone fax")]
    [InlineData("dynamic_label", "id lookup_code text")]
    [InlineData("xact_config", "id auto_signin_user_id")]
    [InlineData("touptek_config", "id label device_name is_auto_exp_enabled auto_exp_target is_flipped_vertically is_flipped_horizontally temperature tint contrast hue saturation brightness gamma live_res_idx still_res_idx")]
    public void TablesHoldTheColumnsTheServicesRead(string table, string columns)
    {
        List<string> found = Column("SELECT name FROM pragma_table_info(@table)", ("@table", table));
        foreach (string column in columns.Split(' '))
            Assert.Contains(column, found);
    }

    [Fact]
    public void SeedRowsAreInserted()
    {
        // Exactly these two codes in this order must exist; any further seed label fails the test.
        Assert.Equal(["PART_ID", "TEST_ID"], Column("SELECT lookup_code FROM dynamic_label ORDER BY lookup_code"));
        Assert.NotEmpty(Column("SELECT id FROM objective WHERE enabled=1"));
        // Each load type 1, 2 and 3 needs at least one seeded load.
        foreach (int type in new[] { 1, 2, 3 })
            Assert.NotEmpty(Column("SELECT id FROM test_load WHERE type=@type", ("@type", type)));
        // Every built-in Brinell method names an indentor and a Brinell load that exist.
        Assert.NotEmpty(Column("SELECT id FROM brinell_test_method"));
        // The left joins leave i.id or l.id null when a method's indentor is missing, or its load
        // is missing or not of type 1, so any returned row is a broken method.
        Assert.Empty(Column(@"SELECT m.id FROM brinell_test_method m
            LEFT JOIN brinell_indentor i ON i.id = m.indentor_id
            LEFT JOIN test_load l ON l.id = m.load_id AND l.type = 1
            WHERE i.id IS NULL OR l.id IS NULL"));
    }

    [Fact]
    public void RegexpMatchesPartOfTheTextIgnoringCase()
    {
        // The operator form, as the record filter writes it: SQLite passes the pattern first.
        Assert.Equal(["1"], Column("SELECT 'Part-A17' REGEXP @pattern", ("@pattern", "a1")));
        // "^a" must match at the start, and the text starts with "P", so the result is 0, while
        // "a1" above matched "A1" inside the text.
        Assert.Equal(["0"], Column("SELECT 'Part-A17' REGEXP @pattern", ("@pattern", "^a")));
    }
}
