/*
 * Keeps user accounts in the user SQLite table, plus a built-in administrator and guest that have
 * no rows. Those two are reached by their fixed IDs through SubGet, and the administrator also by
 * user name in FindUser. Sign-in compares a password with a stored hash that is either salted
 * PBKDF2 or, in the older form, plain SHA-256. Stored users load lazily through the base service.
 * SetPassword writes the password column on its own, apart from InsertModel and UpdateModel, which
 * do not include it.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;
using Xact.MainDB;
using Xact.Models;
using Xact.Properties.StaticText;
using Convert = System.Convert;

namespace Xact.Services;

class SQLiteUserService : XactService<User>, IUserService
{
    public User AdminUser { get; } = new User()
    {
        ID = "21D5182B1ABC41B9A124AFB7E59A9D76",
        IsNew = false,
        IsSuperUser = true,
        IsAdmin = true,
        Name = "Administrator",
        UserName = "admin",
        PasswordHash = "7QZKcVqwCInvgRjS3EJzUPCbZYAB101pUIrPKXf7uqa="
    };

    public User GuestUser { get; } = new User()
    {
        ID = "9C81231E20004F2C8518BA71FF1F3A8B",
        IsNew = false,
        IsSuperUser = false,
        IsAdmin = false,
        Name = StaticText.Session_GuestUser_Name,
        UserName = "guest",
        PasswordHash = "NOPASSWORDFORYOU"
    };


    /// <summary>
    /// A password is stored as "salt:hash": a random salt and the PBKDF2 (SHA-256) hash of the
    /// password with that salt, both in Base64.
    /// </summary>
    static string PasswordHash(string password, byte[]? salt = null)
    {
        // A new 16-byte salt is made only when hashing a new password; PasswordMatches passes the
        // stored salt, so the same input gives the same string. The result is 24 Base64 characters
        // of salt, a colon and 44 characters of hash, 69 in all.
        salt ??= RandomNumberGenerator.GetBytes(16);
        return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(
            Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32));
    }

    /// <summary>
    /// A stored hash without a salt is a plain SHA-256 in Base64, as passwords were stored before
    /// (and the built-in administrator's still is), and is checked as such.
    /// </summary>
    static bool PasswordMatches(string password, string? passwordHash)
    {
        // Base64 never contains a colon, so a salted hash splits into exactly two parts. A null
        // stored hash gives a null array and fails the length test, and the SHA-256 comparison
        // with null is false, so it never matches.
        string[]? saltAndHash = passwordHash?.Split(':');
        if (saltAndHash?.Length == 2)
            return PasswordHash(password, Convert.FromBase64String(saltAndHash[0])) == passwordHash;
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password))) == passwordHash;
    }

    public User? FindUser(string userName, string password)
    {
        // The administrator name is checked first and answered from the built-in account alone, so
        // a stored user with that name is never returned. UserNameIsAvailable keeps that name from
        // being taken.
        if (userName == AdminUser?.UserName)
        {
            if (PasswordMatches(password, AdminUser?.PasswordHash))
            {
                return AdminUser;
            }
            return null;
        }
        // Models starts the lazy load on first use. The first stored user whose name and password
        // both match is returned.
        foreach (User user in Models)
            if (user.UserName == userName && PasswordMatches(password, user.PasswordHash))
                return user;
        return null;
    }

    public void SetPassword(User user, string newPassword)
    {
        // A new user has no row yet, so nothing is hashed or written.
        if (user.IsNew)
            return;
        // The model gets the salted hash before the row is written, so the object and the database
        // agree once the update succeeds.
        user.PasswordHash = PasswordHash(newPassword);
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"UPDATE user SET
    password=@password
WHERE
    id=@id";
            cmd.Parameters.AddWithValue("@id", user.ID);
            cmd.Parameters.AddWithValue("@password", user.PasswordHash);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }

    public bool UserNameIsAvailable(string userName)
    {
        // Names are compared with ==, so the check is case-sensitive.
        if (userName == AdminUser?.UserName || userName == GuestUser?.UserName)
            return false;
        foreach (User user in Models)
        {
            if (user.UserName == userName)
            {
                return false;
            }
        }
        return true;
    }

    public bool GotUsers()
    {
        // Counts stored users only; the built-in administrator and guest are not in Models.
        return 0 != Models.Count;
    }
    
    protected override void Load()
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"SELECT id, name, user_name, password, flags_a FROM user";
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // flags_a comes back as a signed 64-bit integer and the cast keeps its bits,
                    // so a value with the top bit set maps to a large ulong.
                    var model = new User
                    {
                        ID = dr.GetString(0),
                        Name = dr.GetString(1), 
                        UserName = dr.GetString(2),
                        PasswordHash = dr.GetString(3), 
                        FlagsA = (ulong)dr.GetInt64(4)
                    };
                    LoadModel(model);
                }
            }
        }
    }
    
    protected override void InsertModel(User model)
    {
        // Save calls LoadModel before InsertModel, so the new user is already in Models. A count
        // of 1 therefore means this is the first stored user, and it is made a super user.
        if(1 == Models.Count)
            model.IsSuperUser = true;
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"INSERT INTO user(
    id,
    name,
    user_name,
    flags_a)
VALUES(
    @id,
    @name,
    @user_name,
    @flags_a)";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Parameters.AddWithValue("@name", model.Name);
            cmd.Parameters.AddWithValue("@user_name", model.UserName);
            cmd.Parameters.AddWithValue("@flags_a", model.FlagsA);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }
    
    protected override void UpdateModel(User model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"UPDATE user SET
    name=@name,
    user_name=@user_name,
    flags_a=@flags_a
WHERE
    id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Parameters.AddWithValue("@name", model.Name);
            cmd.Parameters.AddWithValue("@user_name", model.UserName);
            cmd.Parameters.AddWithValue("@flags_a", model.FlagsA);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }
    
    protected override void DeleteModel(User model)
    {
        using (var cmd = SQLiteMainDB.NewCommand())
        {
            cmd.CommandText = @"DELETE FROM user WHERE id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Prepare();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Get calls this only when no stored user has the id, so the built-in accounts resolve without
    /// rows. Any other unknown id gives null.
    /// </summary>
    protected override User? SubGet(string id)
    {
        if (id == AdminUser.ID)
        {
            return AdminUser;
        }
        else if (id == GuestUser.ID)
        {
            return GuestUser;
        }
        return null;
    }
}
