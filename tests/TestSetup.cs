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
    }

    /// <summary>Saves the preferences and reads them back, as a restarted program would.</summary>
    protected static void Restart()
    {
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
    }

    public virtual void Dispose()
    {
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }
}
