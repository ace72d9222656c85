/*
 * Serves labels from the SQLite dynamic_label table, whose rows can be loaded, reloaded and have
 * their text updated, while inserting or deleting through this service throws
 * NotSupportedException. Load registers each label with the base class and also indexes it by
 * lookup code in the Labels dictionary. The Labels getter calls InduceLoad before returning that
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Xact.MainDB;
using Xact.Models;

namespace Xact.Services
{
    internal class SQLiteDynamicLabelService : XactService<DynamicLabel>, IDynamicLabelService
    {
        /// <summary>
        /// Loaded labels keyed by LookupCode; Dictionary.Add throws ArgumentException if two rows
        /// share a lookup code.
        /// </summary>
        private readonly Dictionary<string, DynamicLabel> labels = new();
        public Dictionary<string, DynamicLabel> Labels 
        { 
            get { InduceLoad(); return labels; }
        }

        protected override void DeleteModel(DynamicLabel model)
        {
            //  this operation is not supported
            throw new NotSupportedException();
        }

        protected override void InsertModel(DynamicLabel model)
        {
            //  this operation is not supported
            throw new NotSupportedException();
        }

        protected override void Load()
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                cmd.CommandText = "SELECT id, lookup_code, text FROM dynamic_label";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        var label = new DynamicLabel() 
                        { 
                            ID = r.GetString(0), 
                            LookupCode = r.GetString(1), 
                            Text = r.GetString(2) 
                        };
                        // The same object goes to LoadModel and to the dictionary, so a later
                        // reload or text change is seen through both.
                        LoadModel(label);
                        Labels.Add(label.LookupCode, label);
                    }
                }
            }
        }

        protected override void ReloadModel(DynamicLabel model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                // When no row has this ID, the model keeps its current values; when rows are read,
                // the last one's values are kept.
                cmd.CommandText = "SELECT lookup_code, text FROM dynamic_label WHERE id=@id";
                cmd.Parameters.AddWithValue("@id", model.ID);
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        model.LookupCode = r.GetString(0);
                        model.Text = r.GetString(1);
                    }
                }
            }
        }

        protected override void UpdateModel(DynamicLabel model)
        {
            using (var cmd = SQLiteMainDB.NewCommand())
            {
                // Only the text is written; the lookup code stays as it is, so the key under which
                // the label sits in Labels stays valid.
                cmd.CommandText = "UPDATE dynamic_label SET text=@text WHERE id=@id";
                cmd.Parameters.AddWithValue("@id", model.ID);
                cmd.Parameters.AddWithValue("@text", model.Text);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
