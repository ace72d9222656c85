/*
 * Base for services that keep database-backed models in memory. All models and the enabled subset
 * sit in two observable lists, filled lazily by the subclass's Load on first access. Save, Delete,
 * Get and Reload work on those lists and call the subclass's InsertModel, UpdateModel, DeleteModel
 * and ReloadModel for the database. IsNew tells Save whether to insert or update, and LoadModel
 * clears it when a model joins the lists.
 */
using System.Collections.ObjectModel;
using Xact.Models;

namespace Xact.Services;

abstract class XactService<T> : IXactService<T> where T : XactModel
{
    protected abstract void Load();
    protected abstract void InsertModel(T model);
    protected abstract void UpdateModel(T model);
    protected abstract void DeleteModel(T model);

    readonly ObservableCollection<T> models = new ObservableCollection<T>();
    readonly ObservableCollection<T> enabledModels = new ObservableCollection<T>();
    bool IsLoaded = false;

    public ObservableCollection<T> Models
    {
        get
        {
            InduceLoad();
            return models;
        }
    }

    public ObservableCollection<T> EnabledModels
    {
        get
        {
            InduceLoad();
            return enabledModels;
        }
    }

    protected void InduceLoad()
    {
        if (IsLoaded)
            return;
        // The flag is set before Load so that Load's own calls to LoadModel, which read Models, do
        // not start loading again. If Load throws, it is not retried.
        IsLoaded = true;
        Load();
    }

    protected virtual T? UpdateInstead(T model)
    {
        return null;
    }

    protected virtual T? SubGet(string id)
    {
        return null;
    }

    protected virtual void ReloadModel(T model)
    {
        // Services that do not override ReloadModel fail on Reload.
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Keeps EnabledModels in step with IsEnabled after that flag changes. The Contains checks stop
    /// duplicates and removals of models that are not listed.
    /// </summary>
    void UpdateEnabledModels(T model)
    {
        if (model.IsEnabled && !EnabledModels.Contains(model))
        {
            EnabledModels.Add(model);
        }
        else if (!model.IsEnabled && EnabledModels.Contains(model))
        {
            EnabledModels.Remove(model);
        }
    }

    protected void ClearLists()
    {
        Models.Clear();
        EnabledModels.Clear();
    }

    protected void LoadModel(T model)
    {
        model.IsNew = false;
        Models.Add(model);
        UpdateEnabledModels(model);
    }

    public void Save(T model)
    {
        if (model.IsNew)
        {
            // A subclass may return an existing model to update instead of inserting this one;
            // that returned model, not the argument, is the one written.
            T? found = UpdateInstead(model);
            if (null != found)
            {
                UpdateEnabledModels(found);
                UpdateModel(found);
            }
            else
            {
                // Listing the model before the insert clears IsNew and lets InsertModel see it in
                // Models, which the user service counts.
                LoadModel(model);
                try
                {
                    InsertModel(model);
                }
                catch
                {
                    // A failed insert leaves the model new and unlisted again, so the next Save
                    // inserts it rather than updating a row that was rolled back.
                    Models.Remove(model);
                    EnabledModels.Remove(model);
                    model.IsNew = true;
                    throw;
                }
            }
        }
        else
        {
            UpdateEnabledModels(model);
            UpdateModel(model);
        }
    }

    public void Delete(T model)
    {
        if (model.IsNew)
            return;
        // The row is deleted first, so if DeleteModel throws, the lists are unchanged.
        DeleteModel(model);
        Models.Remove(model);
        if (EnabledModels.Contains(model))
            EnabledModels.Remove(model);
    }

    public T? Get(string id)
    {
        // Searches the loaded models in order, then falls back to the subclass for ids with no
        // row.
        foreach (T model in Models)
        {
            if (model.ID == id)
            {
                return model;
            }
        }
        return SubGet(id);
    }

    public void Reload(T model)
    {
        ReloadModel(model);
    }
}
