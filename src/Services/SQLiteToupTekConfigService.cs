/*
 * Stores camera settings records in the touptek_config SQLite table and picks the record that
 * applies to a device. The base service loads all rows lazily through Load, which maps each row
 * with PopulateModel and registers it. Save and Delete in the base service call InsertModel,
 * UpdateModel and DeleteModel, and Reload re-reads one row into an existing object through
 * ReloadModel. FindConfig searches only the enabled records and falls back to a record with an
 * empty device name.
 */
using System.Linq;
using Microsoft.Data.Sqlite;
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services;

class SQLiteToupTekConfigService : XactService<ToupTekConfig>, IToupTekConfigService
{
    /// <summary>
    /// Column order here fixes the ordinals PopulateModel reads, 0 for id through 15 for
    /// still_res_idx, so a column that is added or moved must be matched there. ReloadModel appends
    /// its WHERE clause to this text, so the text must end with the FROM clause.
    /// </summary>
    const string SelectQuery = @"SELECT
    id,
    label,
    device_name,
    is_auto_exp_enabled,
    auto_exp_target,
    is_flipped_vertically,
    is_flipped_horizontally,
    temperature,
    tint,
    contrast,
    hue,
    saturation,
    brightness,
    gamma,
    live_res_idx,
    still_res_idx
FROM
    touptek_config";

    /// <summary>
    /// Removes the row by id only. The base Delete removes the object from its lists after this
    /// returns, and it skips models that are still new because they have no row.
    /// </summary>
    protected override void DeleteModel(ToupTekConfig model)
    {
        using SqliteCommand cmd = SQLiteMainDB.NewCommand();
        
        cmd.CommandText = "DELETE FROM touptek_config WHERE id=@id";
        cmd.Parameters.AddWithValue("@id", model.ID);
        cmd.Prepare();
        cmd.ExecuteNonQuery();
    }

    protected override void InsertModel(ToupTekConfig model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
        
            // Writes every column including id, so the model's ID must be set before Save. The
            // resolution columns take the Index of LiveResolution and StillResolution.
            cmd.CommandText = @"INSERT INTO touptek_config(
    id,
    label,
    device_name,
    is_auto_exp_enabled,
    auto_exp_target,
    is_flipped_vertically,
    is_flipped_horizontally,
    temperature,
    tint,
    contrast,
    hue,
    saturation,
    brightness,
    gamma,
    live_res_idx,
    still_res_idx)
VALUES(
    @id,
    @label,
    @device_name,
    @is_auto_exp_enabled,
    @auto_exp_target,
    @is_flipped_vertically,
    @is_flipped_horizontally,
    @temperature,
    @tint,
    @contrast,
    @hue,
    @saturation,
    @brightness,
    @gamma,
    @live_res_idx,
    @still_res_idx)
";
            
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Parameters.AddWithValue("@label", model.Label);
            cmd.Parameters.AddWithValue("@device_name", model.DeviceName);
            cmd.Parameters.AddWithValue("@is_auto_exp_enabled", model.IsAutoExpEnabled);
            cmd.Parameters.AddWithValue("@auto_exp_target", model.AutoExpTarget);
            cmd.Parameters.AddWithValue("@is_flipped_vertically", model.IsFlippedVertically);
            cmd.Parameters.AddWithValue("@is_flipped_horizontally", model.IsFlippedHorizontally);
            cmd.Parameters.AddWithValue("@temperature", model.Temperature);
            cmd.Parameters.AddWithValue("@tint", model.Tint);
            cmd.Parameters.AddWithValue("@contrast", model.Contrast);
            cmd.Parameters.AddWithValue("@hue", model.Hue);
            cmd.Parameters.AddWithValue("@saturation", model.Saturation);
            cmd.Parameters.AddWithValue("@brightness", model.Brightness);
            cmd.Parameters.AddWithValue("@gamma", model.Gamma);
            cmd.Parameters.AddWithValue("@live_res_idx", model.LiveResolution.Index);
            cmd.Parameters.AddWithValue("@still_res_idx", model.StillResolution.Index);
            
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Fills the given object from the current reader row by ordinal and returns it, so Load can
    /// pass a fresh object and ReloadModel the existing one. Flags are read with GetBoolean and the
    /// other settings with GetInt32.
    /// </summary>
    ToupTekConfig PopulateModel(SqliteDataReader dr, ToupTekConfig model)
    {
        model.ID = dr.GetString(0);
        model.Label = dr.GetString(1);
        model.DeviceName = dr.GetString(2);
        model.IsAutoExpEnabled = dr.GetBoolean(3);
        model.AutoExpTarget = dr.GetInt32(4);
        model.IsFlippedVertically = dr.GetBoolean(5);
        model.IsFlippedHorizontally = dr.GetBoolean(6);
        model.Temperature = dr.GetInt32(7);
        model.Tint = dr.GetInt32(8);
        model.Contrast = dr.GetInt32(9);
        model.Hue = dr.GetInt32(10);
        model.Saturation = dr.GetInt32(11);
        model.Brightness = dr.GetInt32(12);
        model.Gamma = dr.GetInt32(13);
        model.LiveResolutionIdx = dr.GetInt32(14);
        model.StillResolutionIdx = dr.GetInt32(15);
        return model;
    }

    /// <summary>
    /// Runs once, from the base InduceLoad on first access to Models or EnabledModels. Each row
    /// gets a new object, and LoadModel marks it not new and adds it to Models and, if it is
    /// enabled, to EnabledModels.
    /// </summary>
    protected override void Load()
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
        
            cmd.CommandText = SelectQuery;
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                    LoadModel(PopulateModel(dr, new()));
            }
        }
    }

    /// <summary>
    /// Overwrites the fields of the given object from its stored row, so the same instance stays in
    /// the lists. If no row has that id, the loop never runs and the object is left as it was.
    /// </summary>
    protected override void ReloadModel(ToupTekConfig model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
        
            cmd.CommandText = SelectQuery + @"
WHERE    id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Prepare();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                    PopulateModel(dr, model);
            }
        }
    }

    /// <summary>
    /// Updates every column except id, which selects the row. An update for an id with no row
    /// changes nothing and raises no error.
    /// </summary>
    protected override void UpdateModel(ToupTekConfig model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
        
            cmd.CommandText = @"UPDATE
    touptek_config
SET
    label=@label,
    device_name=@device_name,
    is_auto_exp_enabled=@is_auto_exp_enabled,
    auto_exp_target=@auto_exp_target,
    is_flipped_vertically=@is_flipped_vertically,
    is_flipped_horizontally=@is_flipped_horizontally,
    temperature=@temperature,
    tint=@tint,
    contrast=@contrast,
    hue=@hue,
    saturation=@saturation,
    brightness=@brightness,
    gamma=@gamma,
    live_res_idx=@live_res_idx,
    still_res_idx=@still_res_idx
WHERE
    id=@id
";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Parameters.AddWithValue("@label", model.Label);
            cmd.Parameters.AddWithValue("@device_name", model.DeviceName);
            cmd.Parameters.AddWithValue("@is_auto_exp_enabled", model.IsAutoExpEnabled);
            cmd.Parameters.AddWithValue("@auto_exp_target", model.AutoExpTarget);
            cmd.Parameters.AddWithValue("@is_flipped_vertically", model.IsFlippedVertically);
            cmd.Parameters.AddWithValue("@is_flipped_horizontally", model.IsFlippedHorizontally);
            cmd.Parameters.AddWithValue("@temperature", model.Temperature);
            cmd.Parameters.AddWithValue("@tint", model.Tint);
            cmd.Parameters.AddWithValue("@contrast", model.Contrast);
            cmd.Parameters.AddWithValue("@hue", model.Hue);
            cmd.Parameters.AddWithValue("@saturation", model.Saturation);
            cmd.Parameters.AddWithValue("@brightness", model.Brightness);
            cmd.Parameters.AddWithValue("@gamma", model.Gamma);
            cmd.Parameters.AddWithValue("@live_res_idx", model.LiveResolutionIdx);
            cmd.Parameters.AddWithValue("@still_res_idx", model.StillResolutionIdx);
            
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// An exact device name match is returned at once; otherwise the first enabled record with an
    /// empty device name is the default. For example, with enabled records A (empty name) and B
    /// ("cam1"), "cam1" gives B and "cam2" gives A. Without any empty-named record, "cam2" gives
    /// null.
    /// </summary>
    public virtual ToupTekConfig? FindConfig(string deviceName)
    {
        if (0 == EnabledModels.Count)
            return null;
        ToupTekConfig? defaultModel = null;
        foreach (var model in EnabledModels)
        {
            if (model.DeviceName == deviceName)
                return model;
            // The null check keeps the first empty-named record rather than the last one seen.
            if (null == defaultModel && "" == model.DeviceName)
                defaultModel = model;
        }
        return defaultModel;
    }

}
