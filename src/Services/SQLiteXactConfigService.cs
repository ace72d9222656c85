/*
 * Stores application settings records in the xact_config table, each holding the user to sign in
 * automatically, and exposes the record in effect as ActiveConfig. The user is stored by id and
 * resolved through the user service when rows load.
 */
using Microsoft.Data.Sqlite;
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services;

class SQLiteXactConfigService : XactService<XactConfig>, IXactConfigService
{
    /// <summary>
    /// Shared fallback that ActiveConfig returns while no record is enabled; it is in neither list.
    /// </summary>
    static readonly XactConfig newConfig = new();

    public XactConfig ActiveConfig
    {
        get
        {
            // The last enabled record wins, taken in load order and then in the order Save enabled
            // later records.
            if (0 < EnabledModels.Count)
                return EnabledModels[EnabledModels.Count - 1];
            return newConfig;
        }
    }

    protected override void DeleteModel(XactConfig model)
    {
        using SqliteCommand cmd = SQLiteMainDB.NewCommand();
        cmd.CommandText = @"DELETE FROM xact_config WHERE id=@id";
        cmd.Parameters.AddWithValue("@id", model.ID);
        cmd.Prepare();
        cmd.ExecuteNonQuery();
    }

    protected override void InsertModel(XactConfig model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"INSERT INTO xact_config(
    id,
    auto_signin_user_id)
VALUES(
    @id,
    @auto_signin_user_id)";
            cmd.Parameters.AddWithValue("@id", model.ID);
            // With no auto sign-in user, an empty id is stored. Load hands the stored id to the
            // user service, where an id that matches no stored or built-in user gives null.
            cmd.Parameters.AddWithValue("@auto_signin_user_id", model.AutoSignInUser?.ID ?? "");
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }

    protected override void Load()
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"SELECT
    id,
    auto_signin_user_id
FROM
    xact_config";
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var model = new XactConfig()
                    {
                        ID = dr.GetString(0),
                        AutoSignInUser = ServiceFactory.UserService.Get(dr.GetString(1))
                    };
                    LoadModel(model);
                }
            }
        }
    }

    protected override void UpdateModel(XactConfig model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"UPDATE
    xact_config
SET
    auto_signin_user_id=@auto_signin_user_id
WHERE
    id=@id
";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Parameters.AddWithValue("@auto_signin_user_id", model.AutoSignInUser != null? model.AutoSignInUser!.ID : "");
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }
}
