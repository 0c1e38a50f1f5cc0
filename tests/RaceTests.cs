/*
 * Drives whole races through the game's screens by tapping, pressing and waiting, and checks the
 * states, scores, rewards and saved results that come out. RideTest records every gameplay state
 * change from its constructor until Dispose, and its helpers build on each other: Choose opens a
 * level, Race starts it and waits out the loading screen and warm-up, and DriftFujiToTheMenu runs
 * one scored track race back to the menu. Several tests chain races, so each step's waits must let
 * the previous screen finish before the next tap. The last test checks the clock digits, the time
 * formulas and the state events directly, without a race.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GamePlay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Starts the program as a new process would meet the game's run-wide state (the level table, the
/// reputation totals, the scene to load), and drives the ride screen, the loading screen and the HUD.
/// </summary>
public abstract class RideTest : PlayerTest
{
    protected const string Chooser = "GUI/Panel Ride/Choose Mission/", Pads = "HUD/GamePanel/";
    /// <summary>
    /// Filled by the handler hooked up in the constructor, so it holds every gameplay state change
    /// since this object was made, in order; tests that run a second race clear it first.
    /// </summary>
    protected readonly List<GameplayState> states = new List<GameplayState>();
    /// <summary>
    /// Kept in a field so that Dispose removes the same delegate instance it added; a new delegate
    /// made from states.Add would not unsubscribe.
    /// </summary>
    readonly Action<GameplayState> listener;

    protected RideTest()
    {
        listener = states.Add;
        GameplayController.onGameplayStateChanged += listener;
    }

    public override void Dispose()
    {
        // Unhooked before base.Dispose so later tests do not keep adding to this test's list
        // through the static event.
        GameplayController.onGameplayStateChanged -= listener;
        base.Dispose();
    }

    /// <summary>
    /// Loads the level table before indexing into it; track picks the track seasons, otherwise the
    /// zone seasons, and index counts within that season's pureLevels.
    /// </summary>
    protected static Level Level(bool track, int season, int index)
    {
        LevelsManager.instance.Load();
        return (track ? (Season)LevelsManager.instance.trackSeasonManager.seasons[season] : LevelsManager.instance.zoneSeasonManager.seasons[season]).pureLevels[index];
    }

    /// <summary>Opens the ride screen on a mode's tab and taps a level's icon.</summary>
    protected static void Choose(string toggle, string list, string icon)
    {
        // The main menu's ride button is tapped only when the ride panel is not already up, so
        // Choose works both from the menu and from the ride screen.
        if (!Shown("GUI/Panel Ride"))
            Run("tap GUI/Panel Main Menu/buttonRide");
        Run("tap " + Chooser + toggle);
        Run("tap " + Chooser + list + "/content/" + icon);
    }

    /// <summary>Starts the chosen level, taps through the loading screen and waits out the warm-up.</summary>
    protected static void Race(string toggle, string list, string icon)
    {
        Choose(toggle, list, icon);
        Run("tap GUI/Panel Ride/startButton");
        // Two seconds let the loading scene finish; the first race test checks progress reaches 1
        // by then.
        Run("wait 2");
        Run("tap Loading/button");
        // Three seconds cover the warm-up count, after which a zone race is in INGAME.
        Run("wait 3");
    }

    /// <summary>
    /// Gas stays held after this returns, while Right and then Handbrake are let go, so the car
    /// keeps driving out of the drift.
    /// </summary>
    protected static void Drift()
    {
        Run("press " + Pads + "Gas");
        Run("press " + Pads + "Handbrake");
        Run("press " + Pads + "Right");
        Run("release " + Pads + "Right");
        Run("release " + Pads + "Handbrake");
    }

    /// <summary>Races Fuji 1 with one drift to its end and continues to the menu; the race's score.</summary>
    protected static int DriftFujiToTheMenu()
    {
        Race("toggleTracks", "panelTracks", "track_Fuji_1");
        Assert.Equal("Personal Best", Text("HUD/hudRanks/rivalName"));
        Drift();
        // The score is read right after the drift, before the race ends and the summary shows it.
        int score = PointsCollector.instance.segmentScore;
        // The track race ends when drift life runs out; this waits up to 15 seconds for that
        // state.
        Assert.True(PlayerLoop.RunUntil(() => GameplayController.gameplayState == GameplayState.ENDOFLIFE, 15));
        Run("wait 2");
        Run("tap HUD/SummaryPanel/continueButton");
        Run("wait 2");
        return score;
    }

}

public class RaceTests : RideTest
{
    static PointsCollector Points { get { return PointsCollector.instance; } }

    [Fact]
    public void StartingALevelShowsTheLoadingScreenThenTheWarmUpThenPlay()
    {
        Choose("toggleZones", "panelZones", "zone_Spring_1");
        Run("tap GUI/Panel Ride/startButton");
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Run("wait 2");
        // Compared to one decimal place, so a progress of 0.95 or more passes.
        Assert.Equal(1f, AsyncSceneLoader.progress, 1);
        Assert.True(Shown("Loading/tapToContinueMessage"));
        Assert.False(Shown("Loading/panelLoading"));
        Run("tap Loading/button");
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        Assert.Equal(GameplayState.WARMUP, GameplayController.gameplayState);
        Assert.True(Shown("HUD/hudCountingPanel"));
        Run("wait 3");
        // A new process starts in STARTGAME, so only the changes after it are heard.
        Assert.Equal(new[] { GameplayState.WARMUP, GameplayState.INGAME }, states);
        Assert.False(Shown("HUD/hudCountingPanel"));
        var clock = "";
        // Digits are read from index 7 down to 0, because index 0 holds the last digit; the
        // time-formula test below shows this with 3725.
        for (int i = 7; i >= 0; i--)
            clock += Text("HUD/_timeDigitPanel/digit" + i);
        // The pattern needs a clock that starts under 40 seconds, with two decimal places.
        Assert.Matches(@"^00:[0-3][0-9]\.[0-9]{2}$", clock);
        Assert.Equal(Level(false, 0, 0), LevelsManager.instance.currentLevel);
    }

    [Fact]
    public void HeldPadsDriveTheCarAndDriftingThroughPointsScoresAndCheckpointsAddTime()
    {
        Race("toggleZones", "panelZones", "zone_Spring_1");
        // Without a ghost controller the points still count.
        Object.DestroyImmediate(GameObject.Find("GhostController"));
        var car = PlayerCar.gameObject.transform;
        Run("press " + Pads + "Gas");
        Assert.True(car.position.z > 1);
        Assert.NotEqual("0", Text("HUD/hudTachometer/speedText"));

        // Straight through the first point: no drift, no points.
        var points = GameObject.Find("Track").transform;
        // The car is moved straight onto each point of the Track object instead of driven there,
        // one frame per move, so each point is reached on a known frame.
        car.position = points.GetChild(0).position;
        PlayerLoop.RunFrame();
        Assert.Equal(0, Points.segmentScore);

        Run("press " + Pads + "Handbrake");
        Run("press " + Pads + "Left");
        // The handbrake and Left must push the drift angle past the minimum, or the points below
        // would score nothing like point 0.
        Assert.True(PointsCollector.DriftAngle > Points.MinDriftAngle);
        float timeLeft = Points.TimeLeft;
        for (int i = 1; i < 7; i++)
        {
            car.position = points.GetChild(i).position;
            PlayerLoop.RunFrame();
            // By the fifth drifted point the segment score must be above zero and the HUD score
            // text must match it exactly.
            if (i == 5)
                Assert.True(Points.segmentScore > 0 && Text("HUD/hudScore/scoreText") == Points.segmentScore.ToString());
        }
        Assert.True(Points.TimeLeft > timeLeft, "a checkpoint adds time");
        Assert.Contains("+", Text("HUD/_timeAdd/text"));
        Assert.True(Points.gameplayScore > 0);
        Assert.Equal(Points.gameplayScore.ToString(), Text("HUD/hudScore/totalScoreText"));
    }

    [Fact]
    public void TheZoneRaceEndsWhenTimeRunsOutAndTheTrackRaceWhenDriftLifeRunsOut()
    {
        Race("toggleZones", "panelZones", "zone_Spring_1");
        Assert.True(PlayerLoop.RunUntil(() => GameplayController.gameplayState == GameplayState.ENDOFTIME, 30));
        // The out-of-time end freezes game time by setting the time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        Run("wait 1");
        Assert.True(Shown("HUD/SummaryPanel/panelOutOfTime"));
        Run("wait 2");
        Run("tap HUD/SummaryPanel/continueButton");
        Run("wait 2");

        var life = new List<LifeState>();
        Action<LifeState> listener = life.Add;
        LifeController.onLifeStateChanged += listener;
        try
        {
            states.Clear();
            // A low time shift charge makes the summary offer the time shift panel after this
            // race.
            PlayerResources.timeShift.SetTime(0.1f);
            Race("toggleTracks", "panelTracks", "track_Fuji_1");
            // A track race adds an INICIATION stage after the warm-up, so three seconds in it has
            // not reached INGAME yet.
            Assert.Equal(GameplayState.INICIATION, GameplayController.gameplayState);
            Drift();
            Assert.True(PlayerLoop.RunUntil(() => GameplayController.gameplayState == GameplayState.ENDOFLIFE, 15));
            Run("wait 1");
        }
        finally
        {
            LifeController.onLifeStateChanged -= listener;
        }
        // Includes STARTGAME because the list was cleared while still in the menu, before this
        // race began.
        Assert.Equal(new[] { GameplayState.STARTGAME, GameplayState.WARMUP, GameplayState.INICIATION, GameplayState.INGAME, GameplayState.ENDOFLIFE }, states);
        Assert.Equal(new[] { LifeState.INICIATION, LifeState.RECOVERING, LifeState.CONSUMING, LifeState.KILL }, life);
        Assert.Equal("KILL", Text("HUD/hudBars/lifeBarPanel/stateText"));
        Assert.True(Shown("HUD/SummaryPanel/panelOutOfLife"));

        // With the time shift low, continue offers a video that fills it, then leaves.
        Run("wait 1");
        Run("tap HUD/SummaryPanel/continueButton");
        Assert.True(Shown("HUD/SummaryPanel/panelTimeShift"));
        Run("tap HUD/SummaryPanel/panelTimeShift/earnPanel/button");
        Run("wait 2");
        // The earn button fills the charge to the full uniform value of 1.
        Assert.Equal(1f, PlayerResources.timeShift.uniformValue);
        Run("tap HUD/SummaryPanel/continueButton");
        Run("wait 2");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AFinishedRacePaysByStarsSavesTheBestUsesARideAndContinueGoesToTheMenu()
    {
        var level = Level(true, 0, 0);
        // Two free rides before the race, so the one finished race should leave one.
        level.freeRides = 2;
        int cash = PlayerResources.cash.value;
        Race("toggleTracks", "panelTracks", "track_Fuji_1");
        Assert.Equal("Personal Best", Text("HUD/hudRanks/rivalName"));
        Drift();
        int score = Points.segmentScore;
        // The single drift must land in the first star band, from stars[0] up to one below
        // stars[1], which the summary then pays as $100 and shows as a full star bar.
        Assert.InRange(score, level.starsInfo.stars[0], level.starsInfo.stars[1] - 1);
        Assert.True(PlayerLoop.RunUntil(() => GameplayController.gameplayState == GameplayState.ENDOFLIFE, 15));
        Run("wait 2");
        Assert.Equal(score.ToString(), Text("HUD/SummaryPanel/panelScore/scoreValue"));
        Assert.Equal("$100", Text("HUD/SummaryPanel/panelScore/coinRewardValue"));
        Assert.Equal(cash + 100, PlayerResources.cash.value);
        Assert.Equal("100%", Text("HUD/SummaryPanel/panelScore/scoreBar/star/percentText"));
        Assert.Equal(1, level.freeRidesAmount);

        Run("tap HUD/SummaryPanel/continueButton");
        Run("wait 2");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("GUI/Panel Main Menu"));
        // Restart reloads from storage, so the statistics below prove the best score and star
        // counts were saved, not just held in memory.
        Restart();
        var saved = LevelStatistic.Load(level.preffName);
        Assert.Equal(score, saved.BestScore);
        Assert.Equal(1, saved.NumberOfStarsAchieved[1]);
        Assert.Equal(1, saved.NumberOfRewardsByStar[1]);
    }

    [Fact]
    public void ALoggedInRacesBestReachesTheServersLevelBoard()
    {
        // Logs in first, so the race's best is sent under the logged-in player.
        Run("tap GUI/Panel Main Menu/buttonFacebook");
        int score = DriftFujiToTheMenu();

        // The leaderboard component is found by type name and its fetch method called through
        // reflection; the callback stores the board it receives.
        var manager = Find("PHPBinding").GetComponent("LeaderboardManager");
        LeaderboardData board = null;
        manager.GetType().GetMethod("FetchGlobalLeaderboardForLevel").Invoke(manager, new object[] { 0, 10, (int)GamePlay.Level.LevelType.Fuji, 1, (Action<LeaderboardData>)(b => board = b) });
        // Waits in real time up to 10 seconds for the server to answer, since the fetch is
        // asynchronous.
        Assert.True(RealTime.Wait(() => board != null, 10));
        // The board must have an entry with the logged-in player's name and exactly the race's
        // score.
        Assert.Contains(Enumerable.Range(0, board.Count).Select(i => board[i]), u => u.Name == "Player One" && u.Score == score);
    }

    [Fact]
    public void PauseStopsGameTimeAndResumeSettingsRestartAndExitWork()
    {
        Race("toggleFreestyle", "panelFreeStyle", "freestyle_Freestyle_1");
        Object.DestroyImmediate(GameObject.Find("GhostController"));
        Run("tap HUD/pauseButton");
        float timeLeft = Points.TimeLeft;
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("HUD/PausePanel/mainPanel"));
        Assert.False(Shown(Pads.TrimEnd('/')));
        Run("wait 1");
        // One second of waiting while paused must leave the race clock unchanged.
        Assert.Equal(timeLeft, Points.TimeLeft);
        Run("tap HUD/PausePanel/resumeButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown(Pads + "Gas"));

        // The camera button opens the settings over a paused race, so time scale is 0 again.
        Run("tap HUD/cameraButton");
        Assert.Equal(0f, Time.timeScale);
        const string settings = "HUD/PausePanel/settingsPanel/";
        Run("set " + settings + "cameraSettingsPanel/cameraZoom 8");
        Run("set " + settings + "cameraSettingsPanel/cameraHeight 2");
        // Slider values are divided by ten: zoom 8 gives a zOffset of 0.8 and height 2 gives 0.2.
        Assert.Equal(0.8f, GameplayController.autoCam.zOffset, 3);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("cam_yOffset"), 3);
        Run("tap " + settings + "TAudioSettings");
        Run("set " + settings + "audioSettingsPanel/musicVolume 3");
        Assert.Equal(0.3f, Settings.Audio.musicVolume, 3);
        // A quality change in the race reaches the race's scenery.
        Run("tap " + settings + "TGfxSettings");
        Run("set " + settings + "gfxSettingsPanel/gfxSlider 1");
        Assert.Equal(Settings.GFXSettings.Quality.LOW, Settings.GFXSettings.quality);
        // After dropping to LOW quality, between one and five direct children of the Scenery
        // object may stay active.
        Assert.InRange(GameObject.Find("Scenery").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf), 1, 5);
        Run("tap " + settings + "backButton");
        Assert.True(Shown("HUD/PausePanel/mainPanel"));

        Run("tap HUD/PausePanel/restartButton");
        Assert.Equal(GameplayState.WARMUP, GameplayController.gameplayState);
        Assert.Equal(1f, Time.timeScale);
        Run("wait 3");
        Run("tap HUD/pauseButton");
        Run("tap HUD/PausePanel/exitButton");
        Run("wait 2");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        // The restart and the exit leave the level's free-ride count at 2.
        Assert.Equal(2, LevelsManager.instance.currentLevel.freeRidesAmount);
        Assert.Equal(1f, Time.timeScale);
        // The zoom chosen in the race is stored, so it is still there once back in the menu.
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("cam_zOffset"), 3);
    }

    [Fact]
    public void TheTimeShiftPadSlowsGameTimeAndStopsTheClockWhileItsChargeLasts()
    {
        Race("toggleZones", "panelZones", "zone_Spring_1");
        Run("press " + Pads + "Gas");
        Run("press " + Pads + "TimeShift");
        // While the pad is held, game time runs at the time shift scale.
        Assert.Equal(TimeController.timeShiftScale, Time.timeScale);
        float timeLeft = Points.TimeLeft, charge = PlayerResources.timeShift.uniformValue;
        Run("wait 1");
        // The race clock does not move while time shift is on, though the charge drains.
        Assert.Equal(timeLeft, Points.TimeLeft);
        Assert.True(PlayerResources.timeShift.uniformValue < charge);
        Assert.Equal(PlayerResources.timeShift.uniformValue, Find("HUD/hudBars/timeShiftBar").GetComponent<Slider>().value, 2);
        // Thirty seconds are more than enough to drain the charge, after which time shift turns
        // itself off, normal speed returns and the clock counts down again.
        Run("wait 30");
        Assert.Equal(0f, PlayerResources.timeShift.uniformValue, 2);
        Assert.False(PlayerResources.timeShift.TimeShiftIsActivated);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Points.TimeLeft < timeLeft);
    }

    [Fact]
    public void TheZoneTutorialSkipsTheWarmUpAndStepsThroughItsPauses()
    {
        Race("toggleZones", "panelZones", "zonetutorial_Tutorial_1");
        // A tutorial level goes straight to INGAME without a warm-up.
        Assert.DoesNotContain(GameplayState.WARMUP, states);
        Assert.Equal(GameplayState.INGAME, GameplayController.gameplayState);
        const string tip = "HUD/hudTutorial/tipText";
        Assert.Equal("welcome", Text(tip));
        // Each tip pauses the game; the matching tap or press clears the tip and resumes it.
        Assert.Equal(0f, Time.timeScale);
        Run("tap HUD/hudTutorial/continueButton");
        Assert.Equal("press gas", Text(tip));
        Run("press " + Pads + "Gas");
        Assert.Equal("", Text(tip));
        Assert.Equal(1f, Time.timeScale);
        // Seven seconds of driving reach the next tip, which asks for Left.
        Run("wait 7");
        Assert.Equal("left", Text(tip));
        Assert.Equal(0f, Time.timeScale);
        Run("press " + Pads + "Left");
        Assert.Equal("", Text(tip));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AGhostRecordsTheBestTrackRaceAndRidesTheNextAsTheRival()
    {
        // The first track race records a ghost from its best run.
        int score = DriftFujiToTheMenu();
        Race("toggleZones", "panelZones", "zone_Spring_1");
        // A zone race still shows the personal best as the rival; the ghost only rides on the
        // track it was recorded on.
        Assert.Equal("Personal Best", Text("HUD/hudRanks/rivalName"));
        Run("tap HUD/pauseButton");
        Run("tap HUD/PausePanel/exitButton");
        Run("wait 2");

        Race("toggleTracks", "panelTracks", "track_Fuji_1");
        Assert.Equal("Ghost", Text("HUD/hudRanks/rivalName"));
        Assert.NotNull(GameObject.Find("Car_gfx_ghost"));
        // After six seconds the ghost is ahead of the player, so the player's position is 2.
        Run("wait 6");
        Assert.Equal(score, SingletonBehaviour<GhostController>.instance.PlayerScore);
        Assert.Equal(score.ToString(), Text("HUD/hudRanks/rivalScore"));
        Assert.Equal("2", Text("HUD/hudRanks/position"));
    }

    [Fact]
    public void WithoutAGhostTheRivalIsTheBestTotalAndStoredCheckpointTimesOfAnyLengthStartTheRace()
    {
        int score = DriftFujiToTheMenu();
        var level = Level(true, 0, 0);
        // The ghost is stored under a key built from the level type and priority; deleting it
        // leaves only the best score as the rival.
        PlayerPrefs.DeleteKey("ghost_" + (int)level.levelType + "_" + level.priority);
        // Empty fields, and more times than the track has checkpoints.
        level.CheckPointTimes = "30::90:120:150:180:210:240:270:300:330:360:";
        var exceptions = new List<string>();
        // Collects only exception log messages, and is removed in finally so a failed race does
        // not leave it hooked up.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            Race("toggleTracks", "panelTracks", "track_Fuji_1");
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Empty(exceptions);
        Assert.Equal("Personal Best", Text("HUD/hudRanks/rivalName"));
        Assert.Equal(score.ToString(), Text("HUD/hudRanks/rivalScore"));
    }

    [Fact]
    public void TheRaceCarIsThePlayersChosenCarWithItsPartsAndPaint()
    {
        // In the garage: buy the Rally and the deep-dish rims for it.
        const string G = "GUI/Panel Garage/", Nav = G + "panelItemNavigation/";
        Run("tap GUI/Panel Main Menu/buttonGarage");
        Run("debug AdCash");
        Run("tap " + G + "panelRotator/rotator/content/Slot0/Holder/Button");
        Run("tap " + G + "panelCarChooser/navigationPanel/buttonNextCar");
        Run("tap " + G + "panelCarChooser/bottomPanel/buttonBuyCar");
        Run("tap " + G + "panelCarChooser/bottomPanel/buttonCustomizeCar");
        Run("tap " + G + "Panel On Car/OnCarButton0");
        Run("tap " + Nav + "ButtonItemPrevious");
        Run("tap " + Nav + "panelOnNoPoseession/ButtonItemBuy");
        // Restarting the program makes the race use the purchases as they were saved, not the
        // garage's live state.
        RestartProgram();

        Race("toggleZones", "panelZones", "zone_Spring_1");
        var car = PlayerCar.gameObject.transform;
        Assert.Equal("Car_psyhics", car.name);
        var body = car.Find("Body");
        Assert.Equal("Rally body", body.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal(Color.blue, body.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Ambient"));
        // Each of the four wheels must carry the deep-dish rim bought above.
        foreach (var wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
            Assert.NotNull(car.Find("Wheel_" + wheel + "/Rim_Anchor/Rim_Deep_Dish"));
        Assert.Equal(380, PlayerCar.vehicleControler.engine.peakRpmTorque);
        Run("press " + Pads + "Gas");
        Assert.True(PlayerCar.RigInfo.speedKMPH > 10);
        // Gas must move the car more than a metre from the Track origin.
        Assert.True(Vector3.Distance(car.position, GameObject.Find("Track").transform.position) > 1);
    }

    [Fact]
    public void TimeFormulasTheClockAndStateListeners()
    {
        var clock = new GameObject("clock").AddComponent<NumberDigitPanel>();
        clock.isTime = true;
        clock.textDigits = new Text[8];
        for (int i = 0; i < 8; i++)
            clock.textDigits[i] = new GameObject("d" + i).AddComponent<Text>();
        clock.value = 3725;
        // 3725 seconds is 01:02:05; digits are stored from the last one first, so joining them in
        // index order gives 50:20:10.
        Assert.Equal("50:20:10", string.Concat(Array.ConvertAll(clock.textDigits, d => d.text)));

        var settings = new GameObject("settings").AddComponent<GameplaySettings>();
        // Expected values: 100 gives 25, a second argument of 10 halves that to 12.5, and a third
        // of 1 doubles it to 50; with fastTime the first case drops to a tenth, 2.5.
        Assert.Equal(25f, settings.EvaluateZone(100, 0, 0), 3);
        Assert.Equal(12.5f, settings.EvaluateZone(100, 10, 0), 3);
        Assert.Equal(50f, settings.EvaluateZone(100, 0, 1), 3);
        Assert.Equal(65f, settings.EvaluateTrack(60, 0), 3);
        Assert.Equal(95f, settings.EvaluateTrack(60, 0.5f), 3);
        // fastTime is static, so it is turned off in finally to keep it from reaching other tests.
        GlobalOptions.fastTime = true;
        try
        {
            Assert.Equal(2.5f, settings.EvaluateZone(100, 0, 0), 3);
            Assert.Equal(settings.freeStyleTestTime, settings.freeStyleTime);
        }
        finally
        {
            GlobalOptions.fastTime = false;
        }
        // Without fastTime, free style runs for 14400 seconds.
        Assert.Equal(14400f, settings.freeStyleTime);

        GameplayController.gameplayState = GameplayState.SUCCESS;
        // Setting the same state twice raises the event only once, so states holds a single
        // SUCCESS.
        GameplayController.gameplayState = GameplayState.SUCCESS;
        // KILL is set before subscribing, so setting KILL again raises nothing and only NOLIFE is
        // heard.
        LifeController.lifeState = LifeState.KILL;
        var life = new List<LifeState>();
        Action<LifeState> listener = life.Add;
        LifeController.onLifeStateChanged += listener;
        LifeController.lifeState = LifeState.KILL;
        LifeController.lifeState = LifeState.NOLIFE;
        LifeController.onLifeStateChanged -= listener;
        Assert.Equal(new[] { GameplayState.SUCCESS }, states);
        Assert.Equal(new[] { LifeState.NOLIFE }, life);
    }
}
