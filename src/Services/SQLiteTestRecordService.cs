/*
 * Stores test records in the SQLite table test_record and, for Knoop, Vickers and Brinell records,
 * their measured samples in vickers_sample, with one JPEG image file per sample. Load reads the 30
 * newest records. Filter builds a WHERE clause from whichever criteria are given and falls back to
 * Load when none are. Insert, update and delete each use one command bound to one transaction.
 * That command is handed to the nested KnoopVickersSampleService, so the record row and its sample
 * rows commit or roll back together. The remaining methods feed pickers: distinct part and test
 * names for a client, and the next free serial number.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Data.Sqlite;
using SQLitePCL;
using Xact;
using Xact.Models;

namespace Xact.Services
{
    /// <summary>
    /// Overrides the storage hooks of XactService&lt;TestRecord&gt;; every record read here is
    /// handed to the inherited LoadModel, and Filter empties the inherited lists through ClearLists
    /// first.
    /// </summary>
    class SQLiteTestRecordService : XactService<TestRecord>, ITestRecordService
    {
        /// <summary>
        /// Takes at most 30 rows, newest first; because test_date is stored as fixed-width UTC
        /// text, sorting the text sorts by time.
        /// </summary>
        protected override void Load()
        {
            using (SqliteCommand command = MainDB.SQLiteMainDB.NewCommand())
            {
                command.CommandText = @"SELECT
    id,
    test_date,
    test_user_id,
    test_client_id,
    test_type,
    part_name,
    test_name,
    serial_no,
    low_limit,
    high_limit,
    sequential,
    sample_gap
FROM
    test_record
ORDER BY
    test_date DESC
LIMIT 30";

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The ordinals must follow the SELECT column order; the same mapping is
                        // repeated in Filter, so a column change must be made in both places.
                        TestRecord model = new TestRecord()
                        {
                            ID = reader.GetString(0),
                            TestDate = DateTime.Parse(reader.GetString(1)),
                            TestUser = ServiceFactory.UserService.Get(reader.GetString(2)),
                            TestClient = ServiceFactory.ClientService.Get(reader.GetString(3)),
                            TestType = (TestRecordType)(reader.GetInt32(4)),
                            PartID = reader.GetString(5),
                            TestID = reader.GetString(6),
                            SerialNo = reader.GetInt32(7),
                            LowLimit = reader.GetDouble(8),
                            HighLimit = reader.GetDouble(9),
                            IsSequential = reader.GetBoolean(10),
                            SampleGap = reader.GetDouble(11)
                        };

                        // Only these three types have sample rows; records of any other type keep
                        // their sample list as constructed.
                        switch (model.TestType)
                        {
                            case TestRecordType.KNOOP:
                            case TestRecordType.VICKERS:
                            case TestRecordType.BRINELL:
                                KnoopVickersSampleService.PopulateTestRecord(model);
                                break;
                        }

                        LoadModel(model);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// The record row and all its samples are written on one command inside one transaction;
        /// any exception rolls everything back and is rethrown to the caller.
        /// </summary>
        protected override void InsertModel(TestRecord model)
        {
            using (var command = MainDB.SQLiteMainDB.NewCommandWithTransaction())
            {
                try
                {
                    command.CommandText = @"INSERT INTO test_record(
    id,
    test_date,
    test_user_id,
    test_client_id,
    test_type,
    part_name,
    test_name,
    serial_no,
    low_limit,
    high_limit,
    sequential,
    sample_gap)
VALUES(
    @id,
    @test_date,
    @test_user_id,
    @test_client_id,
    @test_type,
    @part_name,
    @test_name,
    @serial_no,
    @low_limit,
    @high_limit,
    @sequential,
    @sample_gap)
";
                    command.Parameters.AddWithValue("@id", model.ID);
                    // Converting to UTC with a fixed-width format keeps text comparisons
                    // chronological, which the ORDER BY in Load and the range test in Filter rely
                    // on.
                    command.Parameters.AddWithValue("@test_date", model.TestDate.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    // A record without a user or client stores an empty ID instead of NULL.
                    command.Parameters.AddWithValue("@test_user_id", (model.TestUser is not null) ? model.TestUser.ID : "");
                    command.Parameters.AddWithValue("@test_client_id", (model.TestClient is not null) ? model.TestClient.ID : "");
                    command.Parameters.AddWithValue("@test_type", (int)(model.TestType));
                    command.Parameters.AddWithValue("@part_name", model.PartID);
                    command.Parameters.AddWithValue("@test_name", model.TestID);
                    command.Parameters.AddWithValue("@serial_no", model.SerialNo);
                    // An unset limit held as NaN is written as 0.0, so it reads back as 0.0 rather
                    // than NaN.
                    command.Parameters.AddWithValue("@low_limit", double.IsNaN(model.LowLimit) ? 0.0 : model.LowLimit);
                    command.Parameters.AddWithValue("@high_limit", double.IsNaN(model.HighLimit) ? 0.0 : model.HighLimit);
                    command.Parameters.AddWithValue("@sequential", model.IsSequential ? 1 : 0);
                    command.Parameters.AddWithValue("@sample_gap", model.SampleGap);
                    command.Prepare();
                    command.ExecuteNonQuery();

                    switch (model.TestType)
                    {
                        case TestRecordType.KNOOP:
                        case TestRecordType.VICKERS:
                        case TestRecordType.BRINELL:
                            // Save replaces the command text and clears the parameters on this
                            // same command, so the record statement must already have run; the
                            // transaction stays attached for the commit.
                            KnoopVickersSampleService.Save(command, model);
                            break;
                    }

                    command.Transaction.Commit();
                    // A new sample is marked as stored only once this commit has kept its row; the
                    // next Save then issues an UPDATE for it. After a rollback the new samples stay
                    // new, so the next Save inserts them again.
                    foreach (TestSample sample in model.TestSamples)
                        sample.IsNew = false;
                }
                catch
                {
                    // Rolling back before rethrowing leaves neither the record row nor any of its
                    // sample rows half-written.
                    command.Transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Binds the same values as InsertModel, keyed by id; an ID that matches no row updates
        /// nothing, and no exception is raised.
        /// </summary>
        protected override void UpdateModel(TestRecord model)
        {
            using (var command = MainDB.SQLiteMainDB.NewCommandWithTransaction())
            {
                try
                {
                    command.CommandText = @"UPDATE
    test_record
SET
    test_date=@test_date,
    test_user_id=@test_user_id,
    test_client_id=@test_client_id,
    test_type=@test_type,
    part_name=@part_name,
    test_name=@test_name,
    serial_no=@serial_no,
    low_limit=@low_limit,
    high_limit=@high_limit,
    sequential=@sequential,
    sample_gap=@sample_gap
WHERE
    id=@id";
                    command.Parameters.AddWithValue("@id", model.ID);
                    command.Parameters.AddWithValue("@test_date", model.TestDate.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    command.Parameters.AddWithValue("@test_user_id", (model.TestUser is not null) ? model.TestUser.ID : "");
                    command.Parameters.AddWithValue("@test_client_id", (model.TestClient is not null) ? model.TestClient.ID : "");
                    command.Parameters.AddWithValue("@test_type", (int)(model.TestType));
                    command.Parameters.AddWithValue("@part_name", model.PartID);
                    command.Parameters.AddWithValue("@test_name", model.TestID);
                    command.Parameters.AddWithValue("@serial_no", model.SerialNo);
                    command.Parameters.AddWithValue("@low_limit", double.IsNaN(model.LowLimit) ? 0.0 : model.LowLimit);
                    command.Parameters.AddWithValue("@high_limit", double.IsNaN(model.HighLimit) ? 0.0 : model.HighLimit);
                    command.Parameters.AddWithValue("@sequential", model.IsSequential ? 1 : 0);
                    command.Parameters.AddWithValue("@sample_gap", model.SampleGap);
                    command.Prepare();
                    command.ExecuteNonQuery();

                    switch (model.TestType)
                    {
                        case TestRecordType.KNOOP:
                        case TestRecordType.VICKERS:
                        case TestRecordType.BRINELL:
                            // Samples with IsNew set are inserted and the rest are updated, so new
                            // and existing samples can be mixed in one save.
                            KnoopVickersSampleService.Save(command, model);
                            break;
                    }

                    command.Transaction.Commit();
                    foreach (TestSample sample in model.TestSamples)
                        sample.IsNew = false;
                }
                catch
                {
                    command.Transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Sample rows are removed before the record row, both in one transaction, so either both
        /// go or neither does; the sample image files are left on disk.
        /// </summary>
        protected override void DeleteModel(TestRecord model)
        {
            using (var command = MainDB.SQLiteMainDB.NewCommandWithTransaction())
            {
                try
                {
                    switch (model.TestType)
                    {
                        case TestRecordType.KNOOP:
                        case TestRecordType.VICKERS:
                        case TestRecordType.BRINELL:
                            KnoopVickersSampleService.Delete(command, model);
                            break;
                    }

                    // Delete has already replaced the parameters, so the record's id parameter is
                    // added after it.
                    command.CommandText = "DELETE FROM test_record WHERE id=@id";
                    command.Parameters.AddWithValue("@id", model.ID);
                    command.Prepare();
                    command.ExecuteNonQuery();
                    command.Transaction.Commit();
                }
                catch
                {
                    command.Transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Each criterion that is given adds one condition joined with AND and binds its parameter
        /// as it goes; the default for every argument means no filter on that column.
        /// </summary>
        public void Filter(TestRecordType type = TestRecordType.NONE, Client client = null, DateTime? startDate = null, DateTime? endDate = null, string testId = "", string partId = "")
        {
            using (SqliteCommand command = MainDB.SQLiteMainDB.NewCommand())
            {
                string where = "";

                // NONE means any test type.
                if (TestRecordType.NONE != type)
                {
                    where += "test_type=@test_type";
                    command.Parameters.AddWithValue("@test_type", (int)type);
                }

                if (client is not null)
                {
                    if (where.Length > 0)
                    {
                        where += " AND ";
                    }

                    where += "test_client_id=@test_client_id";
                    command.Parameters.AddWithValue("@test_client_id", client.ID);
                }

                // A missing bound is derived from the other, so a single date yields a one-day
                // window.
                if (endDate.HasValue || startDate.HasValue)
                {
                    // A start of 09:00 with no end gives an end of 09:00 on the next day.
                    if (!endDate.HasValue && startDate.HasValue)
                    {
                        endDate = startDate.Value.AddDays(1.0);
                    }
                    else if (!startDate.HasValue && endDate.HasValue)
                    {
                        // An end of 18:00 with no start gives a start of 18:00 on the previous
                        // day.
                        startDate = endDate.Value.AddDays(-1.0);
                    }

                    // A start at or after the end is treated as a start alone: a start of 10:00
                    // and an end of 08:00 on the same day become 10:00 to 10:00 on the next day.
                    if ((startDate.HasValue && endDate.HasValue) &&
                        (startDate >= endDate))
                    {
                        endDate = startDate.Value.AddDays(1.0);
                    }

                    if (where.Length > 0)
                    {
                        where += " AND ";
                    }

                    where += "test_date>=@start_date AND test_date<=@end_date";

                    string start_date = startDate.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                    string end_date = endDate.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                    command.Parameters.AddWithValue("@start_date", start_date);
                    command.Parameters.AddWithValue("@end_date", end_date);
                }

                // testId is matched as a pattern with REGEXP rather than as an exact name; SQLite
                // has no built-in regexp() function, so the connection must supply one.
                if (testId.Length > 0)
                {
                    if (where.Length > 0)
                    {
                        where += " AND ";
                    }

                    where += " test_name REGEXP @test_name";
                    command.Parameters.AddWithValue("@test_name", testId);
                }

                if (partId.Length > 0)
                {
                    if (where.Length > 0)
                    {
                        where += " AND ";
                    }

                    where += " part_name REGEXP @part_name";
                    command.Parameters.AddWithValue("@part_name", partId);
                }

                // The lists are cleared before either branch, so the results replace the previous
                // set instead of adding to it.
                ClearLists();

                if (where.Length > 0)
                {
                    where = @"    WHERE " + where + @"
";
                }
                else
                {
                    // With no criteria the result is Load's 30 newest records; the filtered query
                    // has neither LIMIT nor ORDER BY.
                    Load();
                    return;
                }

                // The column list matches Load, so the ordinal mapping below reads the same
                // fields.
                command.CommandText = @"SELECT
    id,
    test_date,
    test_user_id,
    test_client_id,
    test_type,
    part_name,
    test_name,
    serial_no,
    low_limit,
    high_limit,
    sequential,
    sample_gap
FROM
    test_record
" + where;

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TestRecord model = new TestRecord()
                        {
                            ID = reader.GetString(0),
                            TestDate = DateTime.Parse(reader.GetString(1)),
                            TestUser = ServiceFactory.UserService.Get(reader.GetString(2)),
                            TestClient = ServiceFactory.ClientService.Get(reader.GetString(3)),
                            TestType = (TestRecordType)(reader.GetInt32(4)),
                            PartID = reader.GetString(5),
                            TestID = reader.GetString(6),
                            SerialNo = reader.GetInt32(7),
                            LowLimit = reader.GetDouble(8),
                            HighLimit = reader.GetDouble(9),
                            IsSequential = reader.GetBoolean(10),
                            SampleGap = reader.GetDouble(11)
                        };

                        switch (model.TestType)
                        {
                            case TestRecordType.KNOOP:
                            case TestRecordType.VICKERS:
                            case TestRecordType.BRINELL:
                                KnoopVickersSampleService.PopulateTestRecord(model);
                                break;
                        }

                        LoadModel(model);
                    }
                }
            }
        }

        /// <summary>
        /// The client is dereferenced despite its null default, so callers must pass one. The list
        /// is cleared first, and an empty result leaves it empty.
        /// </summary>
        public void PopulatePartIDs(ObservableCollection<string> partIds, Client client = null)
        {
            partIds.Clear();

            using (SqliteCommand command = MainDB.SQLiteMainDB.NewCommand())
            {
                // No ORDER BY is used, so the names come back in whatever order SQLite returns
                // them.
                command.CommandText = @"SELECT DISTINCT
    part_name
FROM
    test_record
WHERE
    test_client_id = @test_client_id";
                command.Parameters.AddWithValue("@test_client_id", client.ID);

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        partIds.Add(reader.GetString(0));
                    }
                }
            }
        }

        /// <summary>
        /// Returns exact test names used with one part for one client. An empty partId leaves the
        /// list cleared without querying.
        /// </summary>
        public void PopulateTestIDs(ObservableCollection<string> testIds, Client client = null, string partId = "")
        {
            testIds.Clear();

            if(@"" == partId)
                return;

            using (SqliteCommand command = MainDB.SQLiteMainDB.NewCommand())
            {
                command.CommandText = @"SELECT DISTINCT
    test_name
FROM
    test_record
WHERE
    test_client_id = @test_client_id
AND
    part_name = @part_name";
                command.Parameters.AddWithValue("@test_client_id", client.ID);
                command.Parameters.AddWithValue("@part_name", partId);

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        testIds.Add(reader.GetString(0));
                    }
                }
            }
        }

        /// <summary>
        /// Returns one more than the highest serial number for the client, part and test. For
        /// example, stored serials 1, 2 and 5 give 6.
        /// </summary>
        public int NextSerialNo(Client client = null, string partId = "", string testId = "")
        {
            // Without both names there is nothing to count from, so numbering starts at 1.
            if (@"" == partId || @"" == testId)
                return 1;

            int ret = 1;

            using (SqliteCommand command = MainDB.SQLiteMainDB.NewCommand())
            {
                command.CommandText = @"SELECT
    MAX(serial_no)
FROM
    test_record
WHERE
    test_client_id = @test_client_id
AND
    part_name = @part_name
AND
    test_name = @test_name";
                command.Parameters.AddWithValue("@test_client_id", client.ID);
                command.Parameters.AddWithValue("@part_name", partId);
                command.Parameters.AddWithValue("@test_name", testId);

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // MAX yields exactly one row, and its value is NULL when nothing matches, so
                    // ret stays 1 in that case.
                    while (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                        {
                            ret = reader.GetInt32(0) + 1;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Handles Knoop, Vickers and Brinell samples alike, all in vickers_sample. Delete and Save
        /// run on the caller's command so that they join its transaction; PopulateTestRecord opens
        /// its own command.
        /// </summary>
        private class KnoopVickersSampleService
        {
            /// <summary>
            /// The image file is named after the sample ID with a .visual suffix, although its
            /// contents are JPEG; new Uri needs the path to be absolute.
            /// </summary>
            private static Uri GetSampleVisualUri(VisualTestSample model)
            {
                return new Uri(XactFiles.TestSampleFile(model.ID + ".visual"));
            }

            /// <summary>
            /// A sample with no image writes nothing and leaves any earlier file in place.
            /// </summary>
            private static void SaveSampleVisual(VisualTestSample model)
            {
                if (model.Visual is null)
                    return;

                // FileMode.Create overwrites an existing file, so saving a sample again replaces
                // its image.
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(model.Visual));
                // LocalPath, unlike the percent-encoded AbsolutePath, is the real file's path even
                // when the sample folder's path contains spaces or other escaped characters.
                using (var fs = new FileStream(GetSampleVisualUri(model).LocalPath, FileMode.Create))
                {
                    encoder.Save(fs);
                    fs.Close();
                }
            }

            /// <summary>
            /// Removes every sample of the record in one statement; the parameters are cleared
            /// because the command may still carry the caller's.
            /// </summary>
            public static void Delete(SqliteCommand cmd, TestRecord testRecord)
            {
                cmd.CommandText = "DELETE FROM vickers_sample WHERE test_record_id=@test_record_id";
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@test_record_id", testRecord.ID);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }

            /// <summary>
            /// Appends each row to the record's existing sample list without clearing it, so it is
            /// meant for a freshly built record. Each sample is marked as not new, so a later save
            /// updates it instead of inserting it again.
            /// </summary>
            public static void PopulateTestRecord (TestRecord testRecord)
            {
                using (SqliteCommand command = MainDB.SQLiteMainDB.NewCommand())
                {
                    command.CommandText = @"SELECT
    id,
    result,
    load_id,
    dimention,
    reticle_pos_left,
    reticle_pos_top,
    reticle_pos_right,
    reticle_pos_bottom,
    visual_rotation_angle,
    visual_rotation_origin_x,
    visual_rotation_origin_y
FROM    vickers_sample
WHERE
    test_record_id=@test_record_id";
                    command.Parameters.AddWithValue("@test_record_id", testRecord.ID);
                    command.Prepare();

                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The test load is looked up in the load service for the record's own
                            // test type.
                            testRecord.TestSamples.Add(new SingleDimensionSample() {
                                ID = reader.GetString(0),
                                IsNew = false,
                                Result = reader.GetDouble(1),
                                Load = ServiceFactory.TestLoadServices[testRecord.TestType].Get(reader.GetString(2)),
                                Dimention = reader.GetDouble(3),
                                ReticleLeftPosition = reader.GetDouble(4),
                                ReticleTopPosition = reader.GetDouble(5),
                                ReticleRightPosition = reader.GetDouble(6),
                                ReticleBottomPosition = reader.GetDouble(7),
                                VisualRotationAngle = reader.GetDouble(8),
                                VisualRotationOrigin = new Point(reader.GetDouble(9), reader.GetDouble(10))});
                        }

                        return;
                    }
                }
            }

            /// <summary>
            /// Each element is cast to SingleDimensionSample, so any other sample type in the list
            /// throws InvalidCastException. An empty list writes nothing. IsNew is not changed
            /// here; the caller resets it after committing.
            /// </summary>
            public static void Save (SqliteCommand cmd, TestRecord testRecord)
            {
                foreach (SingleDimensionSample sample in testRecord.TestSamples)
                {
                    // The UPDATE also rewrites test_record_id, so a stored sample ends up attached
                    // to the record being saved.
                    cmd.CommandText = sample.IsNew ? @"INSERT INTO vickers_sample(
    id,
    test_record_id,
    result,
    load_id,
    dimention,
    reticle_pos_left,
    reticle_pos_top,
    reticle_pos_right,
    reticle_pos_bottom,
    visual_rotation_angle,
    visual_rotation_origin_x,
    visual_rotation_origin_y)
VALUES (
    @id,
    @test_record_id,
    @result,
    @load_id,
    @dimention,
    @reticle_pos_left,
    @reticle_pos_top,
    @reticle_pos_right,
    @reticle_pos_bottom,
    @visual_rotation_angle,
    @visual_rotation_origin_x,
    @visual_rotation_origin_y)
" : @"UPDATE vickers_sample SET
    test_record_id=@test_record_id,
    result=@result,
    load_id=@load_id,
    dimention=@dimention,
    reticle_pos_left=@reticle_pos_left,
    reticle_pos_top=@reticle_pos_top,
    reticle_pos_right=@reticle_pos_right,
    reticle_pos_bottom=@reticle_pos_bottom,
    visual_rotation_angle=@visual_rotation_angle,
    visual_rotation_origin_x=@visual_rotation_origin_x,
    visual_rotation_origin_y=@visual_rotation_origin_y
WHERE
    id=@id";
                    // Clearing is needed on every pass; otherwise AddWithValue would add a second
                    // parameter of the same name from the previous sample or the record statement.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@id", sample.ID);
                    cmd.Parameters.AddWithValue("@test_record_id", testRecord.ID);
                    // NaN values are stored as 0.0 and a missing load as an empty ID, as with the
                    // record's own fields.
                    cmd.Parameters.AddWithValue("@result", double.IsNaN(sample.Result) ? 0.0 : sample.Result);
                    cmd.Parameters.AddWithValue("@load_id", (sample.Load is not null) ? sample.Load.ID : "");
                    cmd.Parameters.AddWithValue("@dimention", double.IsNaN(sample.Dimention) ? 0.0 : sample.Dimention);
                    cmd.Parameters.AddWithValue("@reticle_pos_left", double.IsNaN(sample.ReticleLeftPosition) ? 0.0 : sample.ReticleLeftPosition);
                    cmd.Parameters.AddWithValue("@reticle_pos_top", double.IsNaN(sample.ReticleTopPosition) ? 0.0 : sample.ReticleTopPosition);
                    cmd.Parameters.AddWithValue("@reticle_pos_right", double.IsNaN(sample.ReticleRightPosition) ? 0.0 : sample.ReticleRightPosition);
                    cmd.Parameters.AddWithValue("@reticle_pos_bottom", double.IsNaN(sample.ReticleBottomPosition) ? 0.0 : sample.ReticleBottomPosition);
                    cmd.Parameters.AddWithValue("@visual_rotation_angle", double.IsNaN(sample.VisualRotationAngle) ? 0.0 : sample.VisualRotationAngle);
                    cmd.Parameters.AddWithValue("@visual_rotation_origin_x", double.IsNaN(sample.VisualRotationOrigin.X) ? 0.0 : sample.VisualRotationOrigin.X);
                    cmd.Parameters.AddWithValue("@visual_rotation_origin_y", double.IsNaN(sample.VisualRotationOrigin.Y) ? 0.0 : sample.VisualRotationOrigin.Y);
                    cmd.Prepare();
                    cmd.ExecuteNonQuery();

                    // The image is written after the sample's row, once for each sample that has
                    // one.
                    SaveSampleVisual(sample);
                }
            }
        }
    }
}
