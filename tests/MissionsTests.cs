/*
 * Drives the Ride level chooser through text commands passed to Run (tap, key or wait, followed by
 * a scene path or a count), then reads what Shown and Text report for named scene objects.
 * MissionsTests follows the chooser from its mode tabs, through the lock rules and the Start
 * button, to the Loading and Gameplay scenes, and then through saved progress after a restart.
 * LevelRulesTests checks Level, FreestyleLevel and LevelStatistic directly, without the UI. It
 * relies on Restart to show that saved statistics come back from PlayerPrefs.
 */
using System.Linq;
using GamePlay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionsTests : RideTest
{
    /// <summary>
    /// Info is the level-info panel, whose locked, unlocked, freestyle and tutorial sub-panels swap
    /// with the selection. Start is the ride panel's start button, and the tests treat its
    /// visibility as the sign that the chosen level may be ridden.
    /// </summary>
    const string Info = Chooser + "levelInfo/", Start = "GUI/Panel Ride/startButton";

    [Fact]
    public void ModeTabsSwitchTheListsAndATappedLevelShowsItsInfo()
    {
        // Opening the chooser from the main menu shows the zones list with Spring 1 already
        // selected, so that level's name fills the unlocked info panel.
        Run("tap GUI/Panel Main Menu/buttonRide");
        Assert.True(Shown(Chooser + "panelZones/content/zonetutorial_Tutorial_1"));
        Assert.True(Shown(Chooser + "panelZones/content/zone_Spring_1/selectedPanel"));
        Assert.Equal("Spring – 1", Text(Info + "OnUnlockedPanel/levelName"));

        // Switching to tracks hides the zones panel. Tapping the locked Fuji 2 moves the selection
        // off Fuji 1 and shows the reputation needed instead of the unlocked info.
        Choose("toggleTracks", "panelTracks", "track_Fuji_2");
        Assert.False(Shown(Chooser + "panelZones"));
        Assert.False(Shown(Chooser + "panelTracks/content/track_Fuji_1/selectedPanel"));
        Assert.True(Shown(Chooser + "panelTracks/content/track_Fuji_2/lockedPanel"));
        Assert.Equal("30", Text(Info + "OnLockedPanel/repToUnlockValue"));
        Assert.False(Shown(Info + "OnUnlockedPanel"));
        // Fuji 1 is open but not yet ridden, so its score reads 0 and the earned-reputation line
        // stays hidden.
        Run("tap " + Chooser + "panelTracks/content/track_Fuji_1");
        Assert.Equal("Fuji – 1", Text(Info + "OnUnlockedPanel/levelName"));
        Assert.Equal("0", Text(Info + "OnUnlockedPanel/scoreText"));
        Assert.Equal("100", Text(Info + "OnUnlockedPanel/scoreBar/star/coinText"));
        Assert.False(Shown(Info + "OnUnlockedPanel/ernedRepInformation"));

        Choose("toggleFreestyle", "panelFreeStyle", "freestyle_Freestyle_2");
        Assert.Equal("Harbor", Text(Info + "OnFreeStylePanel/frystyleLevelName"));
        // The tournaments tab shows its list but hides the level info entirely.
        Run("tap " + Chooser + "togglesTournaments");
        Assert.True(Shown(Chooser + "panelTournaments/content/track_Tsukuba_2"));
        Assert.False(Shown(Chooser + "levelInfo"));
        // Going back to zones and picking the tutorial item shows the tutorial sub-panel and sets
        // careerMode to ZONETUTORIAL, so the picked item decides the mode.
        Choose("toggleZones", "panelZones", "zonetutorial_Tutorial_1");
        Assert.True(Shown(Info + "OnTutorialPanel"));
        Assert.False(Shown(Info + "OnUnlockedPanel"));
        Assert.Equal(CareerMode.ZONETUTORIAL, CareerModeManager.careerMode);
    }

    [Fact]
    public void LevelsUnlockByReputationOrFreeRidesAndFreestyleByRidesOrUnlockAll()
    {
        // A new player has 10 reputation; Spring 2 needs 20.
        Choose("toggleZones", "panelZones", "zone_Spring_2");
        Assert.True(Shown(Chooser + "panelZones/content/zone_Spring_2/lockedPanel"));
        Assert.False(Shown(Start));
        Assert.False(Shown(Chooser + "panelEarnByVideo"));
        // A best score of 2000 is saved on this level, but it counts only after FromLevels is
        // recalculated. Re-tapping Spring 2 then drops its lock and shows Start.
        var spring1 = Level(false, 0, 0);
        spring1.levelStatistic.BestScore = 2000;
        spring1.Save();
        PlayerResources.Reputation.FromLevels.ForceRecalculate();
        Run("tap " + Chooser + "panelZones/content/zone_Spring_2");
        Assert.False(Shown(Chooser + "panelZones/content/zone_Spring_2/lockedPanel"));
        Assert.True(Shown(Start));

        // Summer 3 offers one ride for a video; the earned ride opens it.
        Run("tap " + Chooser + "panelZones/content/zone_Summer_3");
        Assert.True(Shown(Chooser + "panelEarnByVideo"));
        Assert.False(Shown(Start));
        // Watching the video grants one free ride, which shows both in the start panel and on the
        // Summer 3 icon, and lets Start appear.
        Run("tap " + Chooser + "panelEarnByVideo/button");
        Assert.Equal("1", Text(Chooser + "panelRidesAvailable_start/freeRides"));
        Assert.Equal("1", Text(Chooser + "panelZones/content/zone_Summer_3/freeRides"));
        Assert.True(Shown(Start));

        // Freestyle 1 shows 3 free rides and may start. Freestyle 3 instead offers to unlock all
        // freeroams, not the video offer.
        Choose("toggleFreestyle", "panelFreeStyle", "freestyle_Freestyle_1");
        Assert.Equal("3", Text(Chooser + "panelRidesAvailable_start/freeRides"));
        Assert.True(Shown(Start));
        Run("tap " + Chooser + "panelFreeStyle/content/freestyle_Freestyle_3");
        Assert.False(Shown(Start));
        Assert.False(Shown(Chooser + "panelEarnByVideo"));
        Assert.True(Shown(Chooser + "panelPermanentlyUnlockAllFreeroams"));
        // unlockedAll is static, so once it is set, re-tapping Freestyle 3 shows Start, and the
        // flag stays set for anything run later in the same process.
        FreestyleLevel.unlockedAll = true;
        Run("tap " + Chooser + "panelFreeStyle/content/freestyle_Freestyle_3");
        Assert.True(Shown(Start));
        Assert.False(Shown(Chooser + "panelPermanentlyUnlockAllFreeroams"));
    }

    [Fact]
    public void StartMakesTheChosenLevelCurrentWithItsModeAndLoadsTheRaceThroughTheLoadingScene()
    {
        // Tsukuba 1 is locked, so Start stays hidden until the unlocked Fuji 1 is tapped.
        Choose("toggleTracks", "panelTracks", "track_Tsukuba_1");
        Assert.False(Shown(Start));
        Run("tap " + Chooser + "panelTracks/content/track_Fuji_1");
        // careerMode is set to FREESTYLE just before Start, so the TRACK asserted afterwards
        // proves that Start takes the mode from the chosen level.
        CareerModeManager.careerMode = CareerMode.FREESTYLE;
        Run("tap " + Start);
        // Start does not load the race directly: it opens the Loading scene with the gameplay
        // scene queued in sceneToLoad.
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Equal(ScenesController.gameplayScene, ScenesController.sceneToLoad);
        Assert.Same(Level(true, 0, 0), LevelsManager.instance.currentLevel);
        Assert.Equal(CareerMode.TRACK, CareerModeManager.careerMode);
        // After the wait, the loading button opens Gameplay, whose PointsCollector carries over
        // the TRACK mode.
        Run("wait 2");
        Run("tap Loading/button");
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        Assert.Equal(CareerMode.TRACK, PointsCollector.instance.careerMode);
    }

    [Fact]
    public void ProgressShowsInTheListAndTheInfoAfterARestartAndAddsToTheReputation()
    {
        // The tracks tab is left selected so the chooser can be seen reopening on it after the
        // restart.
        Choose("toggleTracks", "panelTracks", "track_Fuji_1");
        var level = Level(false, 0, 0);
        level.levelStatistic.BestScore = 250;
        level.Save();
        // RestartProgram reloads the game, so everything read after this point comes from saved
        // data.
        RestartProgram();
        Run("tap GUI/Panel Main Menu/buttonRide");
        Assert.True(Shown(Chooser + "panelTracks/content/track_Fuji_1/selectedPanel"));
        Run("tap " + Chooser + "toggleZones");
        // A best score of 250 shows two stars but not three on the Spring 1 icon. It also earns 20
        // reputation, which is the whole FromLevels total here and is shown against 300 in the
        // season-end list.
        const string icon = Chooser + "panelZones/content/zone_Spring_1/";
        Assert.Equal("250", Text(icon + "bestScore"));
        Assert.True(Shown(icon + "star2"));
        Assert.False(Shown(icon + "star3"));
        Run("tap " + icon.TrimEnd('/'));
        Assert.Equal("250", Text(Info + "OnUnlockedPanel/scoreText"));
        Assert.Equal("+20", Text(Info + "OnUnlockedPanel/ernedRepInformation/repText"));
        Assert.Equal(20, PlayerResources.Reputation.FromLevels.value);
        Assert.Equal("20/300", Text(Chooser + "panelZones/content/seasonEndList(Clone)/reputationText"));
    }
}

/// <summary>
/// Checks Level lock and unlock rules, star rewards, and per-level statistics without the chooser.
/// Restart is used to show that a saved statistic is read back by a new Level with the same season
/// and priority.
/// </summary>
public class LevelRulesTests : GameTest
{
    [Fact]
    public void LockRulesRewardsByStarsAndTheStatisticsKeptPerLevel()
    {
        // A reputation need of 1000000 keeps the level locked, so any unlock that follows can come
        // only from free rides.
        var level = new Level { seasonName = "S", priority = 1, reputationToUnlock = 1000000 };
        Assert.False(level.unlocked);
        // freeRidesAmount clamps a negative value to 0. EarnOnePack then unlocks the level by free
        // rides alone.
        level.freeRidesAmount = -3;
        Assert.Equal(0, level.freeRidesAmount);
        level.EarnOnePack();
        Assert.True(level.unlocked && level.unlockedByFreeRides && !level.unlockedByRep);
        // Tutorial modes are unlocked whatever reputation they ask for.
        foreach (var mode in new[] { CareerMode.ZONETUTORIAL, CareerMode.TRACKTUTORIAL, CareerMode.TOURNAMENTTUTORIAL })
            Assert.True(new Level { mode = mode, reputationToUnlock = 1000000 }.unlocked);
        // The video offer shows only while freestyle levels are not all unlocked. Setting the
        // static unlockedAll both unlocks this level and hides the offer.
        var freestyle = new FreestyleLevel { freeStyleLevelName = "Harbor", freeStyleEarnVideoAvailable = true };
        Assert.True(freestyle.showUnlockOneRideForWatchVideo);
        FreestyleLevel.unlockedAll = true;
        Assert.True(freestyle.unlocked && !freestyle.showUnlockOneRideForWatchVideo);

        // Track rewards come as four entries. Star index 2 pays 200 coins, index 7 maps to a
        // rewardedStarShifted of 3, and a negative index pays no coins.
        Assert.Equal(4, level.allPosibleCoinRewardsForTrack().Length);
        Assert.Equal(200, level.actualRewardValueByStarForTrack(2).coinReward);
        Assert.Equal(3, level.actualRewardValueByStarForTrack(7).rewardedStarShifted);
        Assert.Equal(0, level.actualRewardValueByStarForTrack(-1).coinReward);
        // Scores of 999, 1000 and 3000 give 0, 1 and 3 stars, and a score of 2500 collects 20
        // reputation.
        Assert.Equal(new[] { 0, 1, 3 }, new[] { 999, 1000, 3000 }.Select(level.starsInfo.StarsCollected));
        Assert.Equal(20, level.starsInfo.ReputationCollected(2500));

        // Loading a name with nothing saved gives an empty checkpoint list, so callers need not
        // check for null.
        Assert.Empty(LevelStatistic.Load("none").BestCheckPointsScores);
        // The statistic for "old" is stored under the key "old_stat"; its null checkpoint list is
        // still loaded as a non-null one.
        PlayerPrefs.SetString("old_stat", "{\"BestScore\":7,\"BestCheckPointsScores\":null}");
        Assert.NotNull(LevelStatistic.Load("old").BestCheckPointsScores);
        // Save clears isHighScore. After Restart, a fresh Level with the same season and priority
        // reads back the 1500 score and the star counts.
        level.levelStatistic.BestScore = 1500;
        level.levelStatistic.NumberOfStarsAchieved[1]++;
        level.levelStatistic.isHighScore = true;
        level.Save();
        Assert.False(level.levelStatistic.isHighScore);
        Restart();
        var kept = new Level { seasonName = "S", priority = 1 }.levelStatistic;
        Assert.Equal(1500, kept.BestScore);
        Assert.Equal(new[] { 0, 1, 0, 0 }, kept.NumberOfStarsAchieved);
        // The restored score of 1500 is worth 10 reputation by the same thresholds.
        Assert.Equal(10, new Level { seasonName = "S", priority = 1 }.repputationCollected);
    }
}
