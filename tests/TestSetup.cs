using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CyriVio.MultiplatformSDK;
using GamePlay;
using GamePlay.Resources;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a new player's preferences in a folder of its own, an empty scene, and the
/// game's static state as a new process has it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        PlayerLoop.Reset();
        NewProcess();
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
        NewProcess();
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// The game's static state as a new process has it: the player's resources, the settings, the
    /// levels, the race's states, the ads' and rating's plug-ins and the platform SDK back to their
    /// initial values (the SDK's modules bound to a new communicator, with its listener object).
    /// </summary>
    protected static void NewProcess()
    {
        var timeShift = (TimeShift)typeof(PlayerResources).GetField("_timeShift", Static).GetValue(null);
        if (timeShift != null)
            TimeController.OnUpdate -= timeShift.Update;
        if (PlayerResources.Reputation.inicialized)
            TimeController.OnUpdate -= PlayerResources.Reputation.DailyReputation.Update;
        QualitySettings.antiAliasing = 0;
        var sdk = new[] { typeof(PlatformConnector), typeof(PlatformAchievements), typeof(PlatformLeaderboard), typeof(RemoteNotifications), typeof(NativeAlert) };
        foreach (var type in sdk.Concat(new[] { typeof(PlayerResources), typeof(Settings.GFXSettings), typeof(Settings.StearingSettings), typeof(Settings.Audio),
            typeof(I2.Loc.LocalizationManager), typeof(UniRate), typeof(AndroidSDKCommunicator), typeof(LocalNotifications), typeof(IndependetSingletonBehaviour<PushWooshManager>) }))
            Reset(type);
        typeof(PlayerResources.Reputation.FromItems).GetField("_value", Static).SetValue(null, -1);
        typeof(LevelsManager).GetField("_instance", Static).SetValue(null, null);
        typeof(GameplayController).GetField("_gameplayState", Static).SetValue(null, GameplayState.STARTGAME);
        typeof(LifeController).GetField("_lifeState", Static).SetValue(null, LifeState.NOLIFE);
        ScenesController.sceneToLoad = ScenesController.mainMenuScene;
        TimeController.state = TimeState.NORMAL;
        TimeController.timeShiftValue = false;
        var communicator = (AndroidSDKCommunicator)typeof(AndroidSDKCommunicator).GetProperty("Instance", Static).GetValue(null);
        UnityEngine.Object.DontDestroyOnLoad(communicator.gameObject);
        foreach (var f in sdk.SelectMany(t => t.GetFields(Static)))
            if (f.FieldType.IsInstanceOfType(communicator))
                f.SetValue(null, communicator);
    }

    static void Reset(Type type)
    {
        foreach (var f in type.GetFields(Static))
            if (!f.IsLiteral && !f.IsInitOnly)
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        foreach (var nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            if (!nested.IsGenericTypeDefinition)
                Reset(nested);
    }
}

/// <summary>Starts the program as `dotnet run --project player` does, on a new player's preferences.</summary>
public abstract class PlayerTest : GameTest
{
    protected PlayerTest()
    {
        Player.Program.Start();
    }

    /// <summary>The program closed on its preferences and started again.</summary>
    protected static void RestartProgram()
    {
        PlayerLoop.Reset();
        Restart();
        NewProcess();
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

    protected static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }
}
