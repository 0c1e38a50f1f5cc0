/*
 * Starts the program as the player does and checks cash, time shift, reputation and the settings
 * screens through the main bar and menu, including what survives RestartProgram. FreshProgramTest
 * adds Texts, which joins every Text under a path, for displays split over several labels.
 * ResourceRulesTests instead checks the resource rules directly on new objects: star and
 * reputation thresholds, gain and spend totals, cash costs, steering modes and the debug handling
 * sliders. Tests that rewind stored times write the time key, then restart so the elapsed time is
 * counted on load.
 */
using System;
using System.Linq;
using System.Reflection;
using CyriVio.MultiplatformSDK;
using GamePlay;
using GamePlay.Resources;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The program started as the player starts it, with the screen readers the resource tests use.</summary>
public abstract class FreshProgramTest : PlayerTest
{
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
        // ModifyValue and the first SetValue each raise OnChanged, while setting the same 40 again
        // does not, giving 2.
        PlayerResources.cash.OnChanged += () => changes++;
        PlayerResources.cash.ModifyValue(250);
        Assert.Equal("350", Text(Bar + "textCash"));
        PlayerResources.cash.SetValue(40);
        PlayerResources.cash.SetValue(40);
        Assert.Equal(2, changes);
        RestartProgram();
        // The cash value is kept across a program restart.
        Assert.Equal("40", Text(Bar + "textCash"));
    }

    [Fact]
    public void TimeShiftIsUsedWhileOnRefillsAlsoWhileClosedAndTheBarsShowIt()
    {
        var timeShift = PlayerResources.timeShift;
        Assert.Equal(TimeShift.defaultMaxTimeInSec, timeShift.maxTimeInSec);
        timeShift.TurnOn();
        Run("wait 3");
        // Half speed while on, and a third of that is used: 3 s take 0.5 s of 5.
        Assert.Equal(0.9f, timeShift.uniformValue, 2);
        timeShift.TurnOff();
        float off = timeShift.uniformValue;
        Run("wait 10");
        // A full refill takes 18000 seconds here, so 10 seconds closed should add about 10/18000
        // of the charge; the range allows half a second either way.
        Assert.InRange(timeShift.uniformValue, off + 9.5f / 18000, off + 10.5f / 18000);
        Run("tap " + Bar + "timeShiftFold/button");
        Assert.Equal("90%", Text(Bar + "bulletTimeProgressBar/percentText"));
        // 0.9 of the 5-second maximum is 4.5 seconds left, split over several labels.
        Assert.Equal("04.5", Texts(Bar + "infoBulletTime/secondsLeft"));
        // The time to a full refill is shown as whole hours, minutes and seconds.
        Assert.Equal(TimeSpan.FromSeconds((int)timeShift.timeToRespanInSec).ToString(@"hh\:mm\:ss"), Texts(Bar + "infoBulletTime/timeToRefill"));

        // Closed for an hour: a fifth of the charge comes back.
        timeShift.SetTime(0.5f);
        timeShift.Save(timeShift.path);
        // Moving the stored time an hour back makes the restart count an hour of refill: 0.5 plus
        // a fifth of the charge gives 0.7.
        AiUtilities.Preffs.SetTime("LOL", DateTime.Now.AddHours(-1));
        RestartProgram();
        Assert.Equal(0.7f, PlayerResources.timeShift.uniformValue, 3);
        PlayerResources.timeShift.SetMaxTimeShift();
        // One frame lets the bar catch up with the new full charge.
        PlayerLoop.RunFrame();
        Assert.Equal("100%", Text(Bar + "bulletTimeProgressBar/percentText"));
    }

    class Item : IReputation
    {
        /// <summary>
        /// A fixed 7 reputation, so the item total is easy to check.
        /// </summary>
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
        // The overall total is levels plus 150 daily plus 7 from the item, so levels plus 157.
        Assert.Equal((PlayerResources.Reputation.FromLevels.value + 157).ToString(), Text(rep + "repOverall"));

        // A stored time one day back makes the restart take 100 off the daily amount: 150 down to
        // 50, and the overall to levels plus 57.
        AiUtilities.Preffs.SetTime("LREP", DateTime.Now.AddDays(-1));
        RestartProgram();
        Assert.Equal(50, PlayerResources.Reputation.DailyReputation.value);
        Assert.Equal(PlayerResources.Reputation.FromLevels.value + 57, PlayerResources.Reputation.overallValue);
    }

    /// <summary>
    /// Reads the label on a settings slider's handle, which names the chosen value.
    /// </summary>
    static string Handle(string slider) { return Text(S + slider + "/Handle Slide Area/Handle/Text"); }

    [Fact]
    public void SettingsScreensChangeTheOptionsAndShowThemAgainAfterARestart()
    {
        Run("tap GUI/Panel Main Menu/buttonSettings");
        Assert.False(Shown(S + "TCameraSettings"));
        Run("set " + S + "audioSettingsPanel/audioVolume 8");
        Run("set " + S + "audioSettingsPanel/musicVolume 3");
        Assert.Equal(0.8f, Settings.Audio.audioVolume, 3);
        // The music volume of 3 reaches the music player's audio source as 0.3.
        Assert.Equal(0.3f, Find("MusicPlayer").GetComponent<AudioSource>().volume, 3);
        Run("tap " + S + "audioSettingsPanel/backButton");
        Assert.True(Shown("GUI/Panel Main Menu"));
        Run("tap GUI/Panel Main Menu/buttonSettings");
        Run("tap " + S + "TGfxSettings");
        Run("set " + S + "gfxSettingsPanel/gfxSlider 3");
        Assert.Equal(Settings.GFXSettings.Quality.HGIH, Settings.GFXSettings.quality);
        Run("tap " + S + "TStearingSettings");
        // After these, useExtraTiltSlider must be hidden and the steering mode ONLY_ACCEL.
        foreach (var slider in new[] { "joySensitivitySlider 20", "gearboxSlider 1", "stearingSlider 1", "accelerationSensitivitySlider 15" })
            Run("set " + S + "stearingSettingsPanel/" + slider);
        Assert.False(Shown(S + "stearingSettingsPanel/useExtraTiltSlider"));
        Assert.Equal(StearingMode.ONLY_ACCEL, Settings.StearingSettings.stearingMode);
        Assert.Equal(GearsShiftingMode.MANUAL, Settings.StearingSettings.gearsShiftingMode);
        // Expected values: a joystick slider of 20 gives 3.5 and an acceleration slider of 15
        // gives 1.25.
        Assert.Equal(3.5f, Settings.StearingSettings.joySensitivity, 3);
        Assert.Equal(1.25f, Settings.StearingSettings.accelerationSensitivity, 3);
        Run("tap " + S + "TLanguageSettings");
        // One step back from the starting language gives Russian; two steps forward from there
        // give Polish, which is still set after the restart.
        Run("tap " + S + "languageSettingsPanel/previousLanguageButton");
        Assert.Equal("Russian", I2.Loc.LocalizationManager.CurrentLanguage);
        Run("tap " + S + "languageSettingsPanel/nextLanguageButton");
        Run("tap " + S + "languageSettingsPanel/nextLanguageButton");
        Run("tap " + S + "backButton");
        Run("tap " + Bar + "buttonAliasing");
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal("antyaliasing on", Text("GUI/Panel Pop Up/Panel Antyaliasing/text"));

        RestartProgram();
        Assert.Equal(2, QualitySettings.antiAliasing);
        // Sprite 1 on the anti-aliasing icon shows the stored on state after the restart.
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
        // The add-cash button adds 5000 to the starting 100.
        Assert.Equal("5100", Text(Bar + "textCash"));
        Run("tap " + D + "buttonZeroCash");
        Assert.Equal("0", Text(Bar + "textCash"));
        Run("tap " + D + "buttonLowTimeShift");
        Assert.Equal("0%", Text(Bar + "bulletTimeProgressBar/percentText"));
        Run("tap " + D + "buttonFullTimeShift");
        Assert.Equal("100%", Text(Bar + "bulletTimeProgressBar/percentText"));
        PlayerResources.timeShift.maxTimeInSec = 9;
        PlayerResources.Reputation.DailyReputation.Increase(30);
        // The reset restores cash to 100, the time shift maximum to its default and the daily
        // reputation to 0, undoing the changes above.
        Run("tap " + D + "buttonResetResources");
        Assert.Equal("100", Text(Bar + "textCash"));
        Assert.Equal(TimeShift.defaultMaxTimeInSec, PlayerResources.timeShift.maxTimeInSec);
        Assert.Equal(0, PlayerResources.Reputation.DailyReputation.value);
    }
}

public class ResourceRulesTests : GameTest
{
    [Fact]
    public void StarsAndReputationComeFromTheScoreThresholds()
    {
        var info = new StarsReputationInfo();
        var scores = new[] { 999, 1000, 2999, 3000, 100000 };
        // 999 earns nothing, 1000 one star, 2999 two and 3000 or more three; reputation follows as
        // 0, 10, 20 and 50.
        Assert.Equal(new[] { 0, 1, 2, 3, 3 }, scores.Select(info.StarsCollected));
        Assert.Equal(new[] { 0, 10, 20, 50, 50 }, scores.Select(info.ReputationCollected));
    }

    [Fact]
    public void IntResourceCountsGainsAndSpendsAndReadsNegativeAsZero()
    {
        // The starting 50 counts as a gain: 50 plus 40 gives additive 90, and setting 20 from 50
        // spends 30.
        var r = new IntResource(50);
        r.value = 20;
        r.ModifyValue(40);
        Assert.Equal(90, r.totalAdditiveValue);
        Assert.Equal(30, r.totalSubstractValue);
        // Setting -5 from 60 adds 65 to the spent total, giving 95, while the value reads as 0.
        r.value = -5;
        Assert.Equal(0, r.value);
        Assert.Equal(95, r.totalSubstractValue);
    }

    [Fact]
    public void CashRequirementCostsAtLeast50AndSpendsOnlyWhenAffordable()
    {
        // A cost below 50 is raised to 50.
        Assert.Equal(50, new CashRequirement(10).value);
        var dear = new CashRequirement(120);
        // With the starting 100 cash, 120 is 20 short, so Spend refuses and takes nothing.
        Assert.False(dear.affordable);
        Assert.Equal(20, dear.deficiency);
        Assert.False(dear.Spend());
        Assert.True(new CashRequirement(0).Spend());
        // The cost of 0 is raised to 50, so spending it leaves 100 minus 50.
        Assert.Equal(50, PlayerResources.cash.value);
    }

    [Fact]
    public void SteeringReadsTheStoredModesAndTheTiltCameraEasesOnceAndOnlyWithTilt()
    {
        // Stores the off mode under its key, which the acceleration setting reads back as not
        // used.
        PlayerPrefs.SetInt("s_sta", (int)AdditiveAccelMode.off);
        Assert.False(Settings.StearingSettings.useAcceleration);

        Input.acceleration = new Vector3(0.1f, 0f, 0f);
        AccelerationSteering.cameraTilt = false;
        new GameObject("tilt").AddComponent<AccelerationSteering>();
        PlayerLoop.RunFrame();
        // Two frames without camera tilt must leave the camera rotation at 0.
        PlayerLoop.RunFrame();
        Assert.Equal(0f, AccelerationSteering.cameraRotation);
        AccelerationSteering.cameraTilt = true;
        PlayerLoop.RunFrame();
        // One frame with tilt on eases the rotation once from 0 toward -10 times the steering, by
        // Lerp with twice the frame time.
        Assert.Equal(Mathf.Lerp(0f, -10f * AccelerationSteering.steering, Time.deltaTime * 2f), AccelerationSteering.cameraRotation, 4);
        // Both values are static, so they are put back to 0 for later tests.
        AccelerationSteering.steering = AccelerationSteering.cameraRotation = 0f;
    }

    [Fact]
    public void DebugRideSlidersTuneTheHandlingAndThePanelHidesWithoutDebugPanels()
    {
        var handling = new GameObject("handling").AddComponent<GameplayPsychicsSettings>();
        var options = new GameObject("options").AddComponent<GlobalOptions>();
        options.debugPanels = true;
        var panel = DebugRidePanel();
        panel.slider_maxDriftAngle.value = 45f;
        // The slider change reaches the handling settings, the stored key and the panel's
        // two-decimal label.
        Assert.Equal(45f, handling.maxDriftAngle);
        Assert.Equal(45f, PlayerPrefs.GetFloat("gps_maxDriftAngle"));
        Assert.Equal("45.00", panel.maxDriftValue.text);

        options.debugPanels = false;
        // With debug panels off, a new panel turns its own object off.
        Assert.False(DebugRidePanel().gameObject.activeSelf);
    }

    static DebugRideOptions DebugRidePanel()
    {
        var go = new GameObject("debugRide");
        // The object stays inactive while the sliders and labels are attached, so the panel's
        // start-up code, which runs on activation, finds them set.
        go.SetActive(false);
        var panel = go.AddComponent<DebugRideOptions>();
        panel.slider_maxDriftAngle = new GameObject("drift").AddComponent<Slider>();
        panel.slider_maxDriftAngle.maxValue = 90f;
        panel.slider_limitSpinForce = new GameObject("spin").AddComponent<Slider>();
        panel.maxDriftValue = new GameObject("driftText").AddComponent<Text>();
        panel.limitSpinForceValue = new GameObject("spinText").AddComponent<Text>();
        go.SetActive(true);
        return panel;
    }
}
