using System;
using System.Linq;
using System.Reflection;
using CyriVio.MultiplatformSDK;
using GamePlay;
using GamePlay.Resources;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's static state of the player's resources, the settings, the ads' and rating's plug-ins
/// and the platform SDK, as a new process has it: each static field back to its initial value
/// (the SDK's modules bound to a new communicator, with its listener object).
/// </summary>
static class FreshStatics
{
    const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Reload()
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

/// <summary>A new player's preferences and a new process's static state, before and after the test.</summary>
public abstract class FreshTest : GameTest
{
    protected FreshTest()
    {
        FreshStatics.Reload();
    }

    public override void Dispose()
    {
        base.Dispose();
        FreshStatics.Reload();
    }
}

/// <summary>The program started as the player starts it, on a new player and a new process.</summary>
public abstract class FreshProgramTest : FreshTest
{
    protected FreshProgramTest()
    {
        Player.Program.Start();
    }

    /// <summary>Quits and starts the program again on the same preferences.</summary>
    protected static void Relaunch()
    {
        Restart();
        PlayerLoop.Reset();
        FreshStatics.Reload();
        Player.Program.Start();
    }

    protected static GameObject Find(string path) { return Player.Program.Find(path); }
    protected static void Run(string command) { Assert.True(Player.Program.Execute(command)); }
    protected static bool Shown(string path) { return Find(path).activeInHierarchy; }
    protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    /// <summary>The shown Texts below path, in order, joined.</summary>
    protected static string Texts(string path) { return string.Concat(Find(path).GetComponentsInChildren<Text>().Select(t => t.text)); }

    protected const string Bar = "GUI/Panel Main Bar/";
}

public class ResourcesTests : FreshProgramTest
{
    const string S = "GUI/Panel Settings/settingsPanel/";

    [Fact]
    public void CashStartsAt100ChangesTheMainBarAndIsKeptAfterARestart()
    {
        Assert.Equal("100", Text(Bar + "textCash"));
        int changes = 0;
        PlayerResources.cash.OnChanged += () => changes++;
        PlayerResources.cash.ModifyValue(250);
        Assert.Equal("350", Text(Bar + "textCash"));
        PlayerResources.cash.SetValue(40);
        PlayerResources.cash.SetValue(40);
        Assert.Equal(2, changes);
        Relaunch();
        Assert.Equal("40", Text(Bar + "textCash"));
    }

    [Fact]
    public void TimeShiftIsUsedWhileOnRefillsAlsoWhileClosedAndTheBarsShowIt()
    {
        var timeShift = PlayerResources.timeShift;
        timeShift.maxTimeInSec = 5;
        timeShift.TurnOn();
        Run("wait 3");
        // Half speed while on, and a third of that is used: 3 s take 0.5 s of 5.
        Assert.Equal(0.9f, timeShift.uniformValue, 2);
        timeShift.TurnOff();
        float off = timeShift.uniformValue;
        Run("wait 10");
        Assert.InRange(timeShift.uniformValue, off + 9.5f / 18000, off + 10.5f / 18000);
        Run("tap " + Bar + "timeShiftFold/button");
        Assert.Equal("90%", Text(Bar + "bulletTimeProgressBar/percentText"));
        Assert.Equal("04.5", Texts(Bar + "infoBulletTime/secondsLeft"));
        Assert.Equal(TimeSpan.FromSeconds((int)timeShift.timeToRespanInSec).ToString(@"hh\:mm\:ss"), Texts(Bar + "infoBulletTime/timeToRefill"));

        // Closed for an hour: a fifth of the charge comes back.
        timeShift.SetTime(0.5f);
        timeShift.Save(timeShift.path);
        AiUtilities.Preffs.SetTime("LOL", DateTime.Now.AddHours(-1));
        Relaunch();
        Assert.Equal(0.7f, PlayerResources.timeShift.uniformValue, 3);
        PlayerResources.timeShift.SetMaxTimeShift();
        PlayerLoop.RunFrame();
        Assert.Equal("100%", Text(Bar + "bulletTimeProgressBar/percentText"));
    }

    class Item : IReputation
    {
        public int reputation { get { return 7; } }
    }

    [Fact]
    public void ReputationSumsLevelsDailyAndItemsTheInfoShowsThemAndDailyLoses100ADay()
    {
        var rep = "GUI/Panel Main Bar/infoReputation/";
        Run("tap " + Bar + "reputationFold/button");
        PlayerResources.Reputation.DailyReputation.Increase(140);
        PlayerResources.Reputation.FromItems.Add(new Item());
        Assert.Equal("150", Text(rep + "repFromDaily"));
        Assert.Equal("7", Text(rep + "repFromItems"));
        Assert.Equal(PlayerResources.Reputation.FromLevels.value.ToString(), Text(rep + "repFromLevels"));
        Assert.Equal((PlayerResources.Reputation.FromLevels.value + 157).ToString(), Text(rep + "repOverall"));

        AiUtilities.Preffs.SetTime("LREP", DateTime.Now.AddDays(-1));
        Relaunch();
        Assert.Equal(50, PlayerResources.Reputation.DailyReputation.value);
        Assert.Equal(PlayerResources.Reputation.FromLevels.value + 57, PlayerResources.Reputation.overallValue);
    }

    static string Handle(string slider) { return Text(S + slider + "/Handle Slide Area/Handle/Text"); }

    [Fact]
    public void SettingsScreensChangeTheOptionsAndShowThemAgainAfterARestart()
    {
        Run("tap GUI/Panel Main Menu/buttonSettings");
        Assert.False(Shown(S + "TCameraSettings"));
        Run("set " + S + "audioSettingsPanel/audioVolume 8");
        Run("set " + S + "audioSettingsPanel/musicVolume 3");
        Assert.Equal(0.8f, Settings.Audio.audioVolume, 3);
        Assert.Equal(0.3f, Find("MusicPlayer").GetComponent<AudioSource>().volume, 3);
        Run("tap " + S + "audioSettingsPanel/backButton");
        Assert.True(Shown("GUI/Panel Main Menu"));
        Run("tap GUI/Panel Main Menu/buttonSettings");
        Run("tap " + S + "TGfxSettings");
        Run("set " + S + "gfxSettingsPanel/gfxSlider 3");
        Assert.Equal(Settings.GFXSettings.Quality.HGIH, Settings.GFXSettings.quality);
        Run("tap " + S + "TStearingSettings");
        foreach (var slider in new[] { "joySensitivitySlider 20", "gearboxSlider 1", "stearingSlider 1", "accelerationSensitivitySlider 15" })
            Run("set " + S + "stearingSettingsPanel/" + slider);
        Assert.False(Shown(S + "stearingSettingsPanel/useExtraTiltSlider"));
        Assert.Equal(StearingMode.ONLY_ACCEL, Settings.StearingSettings.stearingMode);
        Assert.Equal(GearsShiftingMode.MANUAL, Settings.StearingSettings.gearsShiftingMode);
        Assert.Equal(3.5f, Settings.StearingSettings.joySensitivity, 3);
        Assert.Equal(1.25f, Settings.StearingSettings.accelerationSensitivity, 3);
        Run("tap " + S + "TLanguageSettings");
        Run("tap " + S + "languageSettingsPanel/previousLanguageButton");
        Assert.Equal("Russian", I2.Loc.LocalizationManager.CurrentLanguage);
        Run("tap " + S + "languageSettingsPanel/nextLanguageButton");
        Run("tap " + S + "languageSettingsPanel/nextLanguageButton");
        Run("tap " + S + "backButton");
        Run("tap " + Bar + "buttonAliasing");
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal("antyaliasing on", Text("GUI/Panel Pop Up/Panel Antyaliasing/text"));

        Relaunch();
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(1, Find(Bar + "antyaliasingIcon").GetComponent<SpriteSwap>().SpriteId);
        Assert.Equal("Polish", I2.Loc.LocalizationManager.CurrentLanguage);
        Run("tap GUI/Panel Main Menu/buttonSettings");
        Assert.Equal(3f, Find(S + "audioSettingsPanel/musicVolume").GetComponent<Slider>().value);
        Run("tap " + S + "TGfxSettings");
        Assert.Equal("High", Handle("gfxSettingsPanel/gfxSlider"));
        Run("tap " + S + "TStearingSettings");
        Assert.Equal("Tilt Manual", Handle("stearingSettingsPanel/stearingSlider") + " " + Handle("stearingSettingsPanel/gearboxSlider"));
        Assert.Equal(15f, Find(S + "stearingSettingsPanel/accelerationSensitivitySlider").GetComponent<Slider>().value);
    }

    [Fact]
    public void DebugOptionButtonsSetCashAndTimeShiftOnTheMainBar()
    {
        const string D = Bar + "debugOptions/";
        Run("tap " + D + "buttonAddCash");
        Assert.Equal("5100", Text(Bar + "textCash"));
        Run("tap " + D + "buttonZeroCash");
        Assert.Equal("0", Text(Bar + "textCash"));
        Run("tap " + D + "buttonLowTimeShift");
        Assert.Equal("0%", Text(Bar + "bulletTimeProgressBar/percentText"));
        Run("tap " + D + "buttonFullTimeShift");
        Assert.Equal("100%", Text(Bar + "bulletTimeProgressBar/percentText"));
        PlayerResources.timeShift.maxTimeInSec = 9;
        PlayerResources.Reputation.DailyReputation.Increase(30);
        Run("tap " + D + "buttonResetResources");
        Assert.Equal("100", Text(Bar + "textCash"));
        Assert.Equal(TimeShift.defaultMaxTimeInSec, PlayerResources.timeShift.maxTimeInSec);
        Assert.Equal(0, PlayerResources.Reputation.DailyReputation.value);
    }
}

public class ResourceRulesTests : FreshTest
{
    [Fact]
    public void StarsAndReputationComeFromTheScoreThresholds()
    {
        var info = new StarsReputationInfo();
        var scores = new[] { 999, 1000, 2999, 3000, 100000 };
        Assert.Equal(new[] { 0, 1, 2, 3, 3 }, scores.Select(info.StarsCollected));
        Assert.Equal(new[] { 0, 10, 20, 50, 50 }, scores.Select(info.ReputationCollected));
    }

    [Fact]
    public void IntResourceCountsGainsAndSpendsAndReadsNegativeAsZero()
    {
        var r = new IntResource(50);
        r.value = 20;
        r.ModifyValue(40);
        Assert.Equal(90, r.totalAdditiveValue);
        Assert.Equal(30, r.totalSubstractValue);
        r.value = -5;
        Assert.Equal(0, r.value);
        Assert.Equal(95, r.totalSubstractValue);
    }

    [Fact]
    public void CashRequirementCostsAtLeast50AndSpendsOnlyWhenAffordable()
    {
        Assert.Equal(50, new CashRequirement(10).value);
        var dear = new CashRequirement(120);
        Assert.False(dear.affordable);
        Assert.Equal(20, dear.deficiency);
        Assert.False(dear.Spend());
        Assert.True(new CashRequirement(0).Spend());
        Assert.Equal(50, PlayerResources.cash.value);
    }

    [Fact]
    public void SettingsHaveTheirDefaultsBeforeAnythingIsStored()
    {
        Assert.Equal(0.5f, Settings.Audio.musicVolume);
        Assert.Equal(Settings.GFXSettings.Quality.AUTO, Settings.GFXSettings.quality);
        Assert.False(Settings.GFXSettings.AntyAliasing);
        Assert.Equal(StearingMode.ONLY_JOY, Settings.StearingSettings.stearingMode);
        Assert.Equal(GearsShiftingMode.AUTO, Settings.StearingSettings.gearsShiftingMode);
        Assert.Equal(AdditiveAccelMode.optional, Settings.StearingSettings.additiveAccelerationMode);
        Assert.Equal(GasMode.button, Settings.StearingSettings.gasMode);
        Assert.Equal(2f, Settings.StearingSettings.joySensitivity);
        Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
    }
}
