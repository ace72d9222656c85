using System;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using Xact;
using Xact.MainDB;

namespace Xact.Tests;

/// <summary>
/// Moves an installation's file aside while one test class runs without it, then deletes what the
/// tests wrote in its place and puts the file back, byte for byte.
/// </summary>
public abstract class MovedAside : IDisposable
{
    private readonly string path;

    protected MovedAside(string path)
    {
        this.path = path;
        XactFiles.InitializeFolders();
        // Throws rather than overwrite a file still set aside by a run that did not finish.
        if (File.Exists(path)) File.Move(path, path + ".aside");
    }

    public virtual void Dispose()
    {
        File.Delete(path);
        if (File.Exists(path + ".aside")) File.Move(path + ".aside", path);
    }
}

public class MainDbMovedAside() : MovedAside(XactFiles.DataBaseFile("main.db"))
{
    public override void Dispose()
    {
        // SQLiteMainDB keeps its connection open for the process; it is closed so the file can go.
        FieldInfo connection = typeof(SQLiteMainDB).GetField("_Connection", BindingFlags.NonPublic | BindingFlags.Static)!;
        (connection.GetValue(null) as SqliteConnection)?.Dispose();
        connection.SetValue(null, null);
        SqliteConnection.ClearAllPools();
        base.Dispose();
    }
}

public class ConfigMovedAside() : MovedAside(XactFiles.ConfigFile("xact.config.json"));
