using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Gives each test a new player's preferences in a folder of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        PlayerLoop.Reset();
    }

    /// <summary>Saves the preferences and reads them back, as a restarted program would.</summary>
    protected static void Restart()
    {
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }
}

/// <summary>Starts the program as `dotnet run --project player` does, on a new player's preferences.</summary>
public abstract class PlayerTest : GameTest
{
    protected PlayerTest()
    {
        Player.Program.Start();
    }

    protected static GameObject Find(string path)
    {
        return Player.Program.Find(path);
    }

    /// <summary>Runs a player command, as typed.</summary>
    protected static void Run(string command)
    {
        Assert.True(Player.Program.Execute(command) || Application.quitRequested);
    }

    protected static bool Shown(string path)
    {
        return Find(path).activeInHierarchy;
    }
}
