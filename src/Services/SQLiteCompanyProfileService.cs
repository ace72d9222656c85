/*
 * Stores company profiles in the SQLite company_profile table and keeps each profile's logo as a
 * PNG file whose name is the profile ID plus ".logo", resolved through XactFiles.CompanyFile. Load
 * reads twelve columns per row, hands the model to LoadModel and then reads its logo from disk.
 * InsertModel and UpdateModel write the row first and save the logo afterwards, and DeleteModel
 * removes the row and then the file. A failed logo read or write is swallowed and leaves Logo
 * null, so the database work is not aborted. Profile exposes the last enabled model as the current
 * profile.
 */
using System;
using Xact.MainDB;
using Xact.Models;
using Microsoft.Data.Sqlite;
using System.Windows.Media.Imaging;
using System.IO;

namespace Xact.Services
{
    /// <summary>
    /// Implements ICompanyProfileService
    /// </summary>
    internal class SQLiteCompanyProfileService : XactService<CompanyProfile>, ICompanyProfileService
    {
        /// <summary>
        /// Fallback that Profile returns when no model is enabled; being static, every service
        /// instance hands out this same object.
        /// </summary>
        private static readonly CompanyProfile newProfile = new();
        public CompanyProfile Profile
        {
            get
            {
                // The last entry in EnabledModels wins, so with three enabled profiles the third
                // is returned; with none, the shared empty profile is returned instead of null.
                return EnabledModels.Count > 0
                    ? EnabledModels[EnabledModels.Count - 1]
                    : newProfile;
            }
        }

        /// <summary>
        /// Returns an URI to the profile's logo
        /// </summary>
        private static Uri GetLogoUri(CompanyProfile model)
        {
            // ID "p1" maps to a file named "p1.logo" in the location CompanyFile resolves; callers
            // use LocalPath to turn the URI back into a file path.
            return new(XactFiles.CompanyFile(model.ID + ".logo"));
        }

        /// <summary>
        /// Saves logo file
        /// </summary>
        private static void SaveLogo(CompanyProfile model)
        {
            if (model.Logo == null)
                return;

            // save image to disk for later loading
            try
            {
                // The image is re-encoded as PNG whatever format it was loaded from.
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(model.Logo));
                
                // FileMode.Create truncates an existing file, so saving again for the same ID
                // overwrites the earlier logo.
                using (var f = new FileStream(GetLogoUri(model).LocalPath, FileMode.Create))
                {
                    encoder.Save(f);
                    f.Close();
                }
            }
            catch
            {
                // Any encoding or file error clears the model's logo instead of propagating, so
                // the row already written by the caller stays in place.
                model.Logo = null;
            }
        }

        /// <summary>
        /// Loads logo file into model's logo field
        /// </summary>
        private static void LoadLogo(CompanyProfile model)
        {
            // load file into memory and create bitmap image from it
            try
            {
                BitmapImage biImg = new();
                biImg.BeginInit();
                // Reading all bytes into a MemoryStream detaches the bitmap from the file on disk,
                // so the file is not held open after loading.
                biImg.StreamSource = new MemoryStream(File.ReadAllBytes(GetLogoUri(model).LocalPath));
                biImg.EndInit();

                model.Logo = biImg;
            }
            catch
            {
                // A missing or unreadable logo file, as for a profile whose logo was never saved,
                // just leaves Logo null.
                model.Logo = null;
            }
        }

        protected override void DeleteModel(CompanyProfile model)
        {
            using var cmd = SQLiteMainDB.NewCommand();
            cmd.CommandText = "DELETE FROM company_profile WHERE id=@id";
            cmd.Parameters.AddWithValue("@id", model.ID);
            cmd.Prepare();
            // The row is deleted before the logo file, and File.Delete does nothing when the file
            // does not exist.
            cmd.ExecuteNonQuery();

            // delete logo
            File.Delete(GetLogoUri(model).LocalPath);
        }

        protected override void InsertModel(CompanyProfile model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText =
@"INSERT INTO company_profile(
    id,
    enabled,
    name,
    address,
    city,
    state,
    country,
    postal_code,
    email,
    www,
    phone,
    fax)
VALUES(
    @id,
    @enabled,
    @name,
    @address,
    @city,
    @state,
    @country,
    @postal_code,
    @email,
    @www,
    @phone,
    @fax)";

                cmd.Parameters.AddWithValue("@id", model.ID);
                // The bool is stored by the SQLite provider as an integer, which Load reads back
                // with GetBoolean.
                cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
                cmd.Parameters.AddWithValue("@name", model.Name);
                cmd.Parameters.AddWithValue("@address", model.Address);
                cmd.Parameters.AddWithValue("@city", model.City);
                cmd.Parameters.AddWithValue("@state", model.State);
                cmd.Parameters.AddWithValue("@country", model.Country);
                cmd.Parameters.AddWithValue("@postal_code", model.PostalCode);
                cmd.Parameters.AddWithValue("@email", model.EMail);
                cmd.Parameters.AddWithValue("@www", model.WWW);
                cmd.Parameters.AddWithValue("@phone", model.Phone);
                cmd.Parameters.AddWithValue("@fax", model.Fax);

                cmd.Prepare();
                // The logo is saved only after the insert succeeds; if ExecuteNonQuery throws, no
                // file is written.
                cmd.ExecuteNonQuery();

                // save Logo to file
                SaveLogo(model);
            }
        }

        protected override void Load()
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText =
@"SELECT
    id,
    enabled,
    name,
    address,
    city,
    state,
    country,
    postal_code,
    email,
    www,
    phone,
    fax
FROM
    company_profile";

                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // Indexes 0 to 11 follow the select list order exactly, so adding or
                        // reordering a column means changing both together.
                        CompanyProfile model = new()
                        {
                            // general
                            ID = r.GetString(0),
                            IsEnabled = r.GetBoolean(1),
                            Name = r.GetString(2),

                            // address/contact
                            Address = r.GetString(3),
                            City = r.GetString(4),
                            State = r.GetString(5),
                            Country = r.GetString(6),
                            PostalCode = r.GetString(7),
                            EMail = r.GetString(8),
                            WWW = r.GetString(9),
                            Phone = r.GetString(10),
                            Fax = r.GetString(11)
                        };

                        LoadModel(model);
                        // The logo is loaded onto the same object already passed to LoadModel, so
                        // the registered model gets it too.
                        LoadLogo(model);
                    }
                }
            }
        }

        protected override void UpdateModel(CompanyProfile model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText =
@"UPDATE
    company_profile
SET
    enabled=@enabled,
    name=@name,
    address=@address,
    city=@city,
    state=@state,
    country=@country,
    postal_code=@postal_code,
    email=@email,
    www=@www,
    phone=@phone,
    fax=@fax
WHERE
    id=@id";

                // The id only selects the row and is not in the SET list, so an update never
                // changes a profile's ID, which keeps its logo file name stable.
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@enabled", model.IsEnabled);
                cmd.Parameters.AddWithValue("@name", model.Name);
                cmd.Parameters.AddWithValue("@address", model.Address);
                cmd.Parameters.AddWithValue("@city", model.City);
                cmd.Parameters.AddWithValue("@state", model.State);
                cmd.Parameters.AddWithValue("@country", model.Country);
                cmd.Parameters.AddWithValue("@postal_code", model.PostalCode);
                cmd.Parameters.AddWithValue("@email", model.EMail);
                cmd.Parameters.AddWithValue("@www", model.WWW);
                cmd.Parameters.AddWithValue("@phone", model.Phone);
                cmd.Parameters.AddWithValue("@fax", model.Fax);
                
                cmd.Prepare();
                cmd.ExecuteNonQuery();

                // save Logo to file
                SaveLogo(model);
            }
        }
    }
}
