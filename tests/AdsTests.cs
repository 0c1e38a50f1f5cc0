/*
 * Drives the game's advert and rating features through the menus with SupersonicAgent, which the
 * tests start with or without an advert and which counts the interstitials shown. Cash starts at
 * 100, so every payout is read off the main bar's cash text. Race tests enter through StartRace
 * and leave by GameplayController.ExitGame. Rating tests reach the scene's UnirateManager by
 * reflection through Rate.
 */
using System;
using System.Linq;
using System.Reflection;
using GamePlay;
using Supersonic;
using UnityEngine;
using Xunit;

public class AdsTests : FreshProgramTest
{
    const string Coins = Bar + "earnCoins/earnCoinsPanel";
    const string TimeShiftVideo = Bar + "earnTimeshift/earnTimeshiftPanel";
    const string Choose = "GUI/Panel Ride/Choose Mission/";

    public override void Dispose()
    {
        // base.Dispose runs first, and then the agent is started again with an advert, because
        // tests such as the no-advert one restart it without.
        base.Dispose();
        SupersonicAgent.Start(true, 0, 250); // as the player's Services start it
    }

    /// <summary>The scene's UnirateManager (a class internal to the game) and a call of its method.</summary>
    static object Rate(string method = null)
    {
        var rate = UnityEngine.Object.FindObjectOfType(Player.Scenes.Resolve("UnirateManager"));
        // Without a method name the component itself comes back. Otherwise the named public
        // parameterless method is called by reflection and its result comes back boxed, a bool for
        // ShouldShowRateMe.
        return method == null ? rate : rate.GetType().GetMethod(method).Invoke(rate, null);
    }

    /// <summary>
    /// Opens the ride menu, picks the first spring zone and starts it. It waits up to 10 seconds
    /// for the loading screen's button and 10 more for the HUD, and fails the test if either never
    /// comes.
    /// </summary>
    static void StartRace()
    {
        Run("tap GUI/Panel Main Menu/buttonRide");
        Run("tap " + Choose + "panelZones/content/zone_Spring_1");
        Run("tap GUI/Panel Ride/startButton");
        Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Loading/button") != null, 10));
        Run("wait 2");
        Run("tap Loading/button");
        Assert.True(PlayerLoop.RunUntil(() => HUDView.instance != null, 10));
    }

    [Fact]
    public void TheCoinVideoPaysTheOfferedCoinsAndTheNextOfferFollows()
    {
        Run("wait 2");
        // The first offer is 1000. Tapping pays it onto the starting 100, giving 1100, and four
        // seconds later the panel offers the next amount, 500.
        Assert.Equal("1000", Text(Coins + "/panelOnBeginVisible/coins"));
        Run("tap " + Coins);
        Assert.Equal("1100", Text(Bar + "textCash"));
        Assert.True(Shown(Coins + "/panelOnSuccess"));
        Run("wait 4");
        Assert.Equal("500", Text(Coins + "/panelOnBeginVisible/coins"));
    }

    [Fact]
    public void CoinOffersAre1000Then500UpTo2000ThenDrawnFiftiesAndKeptUntilEarned()
    {
        // Forty offers in a row. Each non-zero offer is read twice to show it stays the same until
        // earned, and then EarnCoins pays it.
        var offers = Enumerable.Range(0, 40).Select(i =>
        {
            int offer = EarnVideoRewards.NextCoinsValue();
            if (offer > 0)
                Assert.Equal(offer, EarnVideoRewards.NextCoinsValue());
            EarnVideoRewards.EarnCoins();
            return offer;
        }).ToList();
        // 1000 + 500 + 500 reaches 2000. Every later offer is a multiple of 50 no higher than 450,
        // and 0 also passes that check.
        Assert.Equal(new[] { 1000, 500, 500 }, offers.Take(3));
        Assert.All(offers.Skip(3), o => Assert.True(o % 50 == 0 && o <= 450, o.ToString()));
        // The cash is the starting 100 plus every offer paid.
        Assert.Equal(100 + offers.Sum(), PlayerResources.cash.value);
    }

    [Fact]
    public void TheTimeShiftVideoIsOfferedWhileTheRefillIsOverAMinuteAwayAndFillsIt()
    {
        // A nearly full time shift gets no video offer. At half, the offer appears, and watching
        // it fills the time shift to 1.
        PlayerResources.timeShift.SetTime(0.998f);
        Run("wait 3");
        Assert.False(Shown(TimeShiftVideo));
        PlayerResources.timeShift.SetTime(0.5f);
        Run("wait 3");
        Run("tap " + TimeShiftVideo);
        Assert.Equal(1f, PlayerResources.timeShift.uniformValue);
    }

    [Fact]
    public void AVideoGivesALockedLevelOneRideAndItsStartButton()
    {
        // Summer_3 is locked, so the ride panel hides its start button until the video grants one
        // free ride.
        Run("tap GUI/Panel Main Menu/buttonRide");
        Run("tap " + Choose + "panelZones/content/zone_Summer_3");
        var level = LevelsManager.instance.currentLevel;
        Assert.False(level.unlocked);
        Assert.False(Shown("GUI/Panel Ride/startButton"));
        Run("tap " + Choose + "panelEarnByVideo/button");
        Assert.Equal(1, level.freeRidesAmount);
        Assert.True(Shown("GUI/Panel Ride/startButton"));
    }

    [Fact]
    public void TheOfferWallPaysItsCredits()
    {
        // The offer wall pays the 250 credits the agent was started with: 100 + 250 = 350.
        Run("tap GUI/Panel Main Menu/buttonOffers");
        Assert.Equal("350", Text(Bar + "textCash"));
        Assert.Equal(250, AdsManager.instance.OfferWallCredits);
    }

    [Fact]
    public void WithoutAnAdvertThePanelsSayNoAdvertAndNothingIsPaid()
    {
        Run("wait 2");
        // Restarted without an advert, the coin panel is clicked directly and answers with its
        // no-ads panel.
        SupersonicAgent.Start(false, 0, 250);
        UnityEngine.EventSystems.PointerInput.Click(Find(Coins));
        Assert.True(Shown(Coins + "/panelOnNoAds"));
        // The offer wall now pays nothing and cash stays at 100. After the time shift drops to
        // half, neither video panel shows.
        Run("tap GUI/Panel Main Menu/buttonOffers");
        Assert.Equal("100", Text(Bar + "textCash"));
        PlayerResources.timeShift.SetTime(0.5f);
        Run("wait 3");
        Assert.False(Shown(Coins));
        Assert.False(Shown(TimeShiftVideo));
    }

    [Fact]
    public void LeavingARaceShowsAnInterstitialOnlyUnderTheGamesConditions()
    {
        // Races played, seconds since a video, a pack bought, a lucky one-in-three draw: shown.
        var cases = new[] { Tuple.Create(2, 81, false, true, false), Tuple.Create(3, 79, false, true, false),
            Tuple.Create(3, 81, true, true, false), Tuple.Create(3, 81, false, false, false), Tuple.Create(3, 81, false, true, true) };
        // Only the last case passes every check. Each earlier one fails exactly one: too few
        // races, a video 79 seconds ago, a bought pack, or an unlucky draw.
        foreach (var c in cases)
        {
            // The counter is put one below the case's number of races before StartRace plays
            // another.
            GameplayController.numberOfGameplays = c.Item1 - 1;
            StartRace();
            int shown = SupersonicAgent.interstitialsShown;
            // The last video time is placed the case's number of seconds before now on the
            // realtime clock.
            GUIEarnVideoPanel.lastTimeWatchedSomeVideo = Time.realtimeSinceStartup - c.Item2;
            ShopManager.any_pack_purchuased = c.Item3;
            // Searches seeds 0 to 99 for the first whose first Random.value is below 0.3333
            // exactly when the case wants a lucky draw, then seeds with it. The next Random.value
            // drawn therefore has the wanted outcome; First throws if no seed in that range fits.
            UnityEngine.Random.InitState(Enumerable.Range(0, 100).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.value < 0.3333f == c.Item4; }));
            GameplayController.ExitGame();
            // The interstitial count is compared with its value from before this case's race, so
            // earlier cases' interstitials do not count.
            Assert.Equal(c.Item5, SupersonicAgent.interstitialsShown > shown);
            // Each case must end back in the main menu, where the next StartRace begins.
            Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<GUIMainMenu>() != null, 10));
        }
    }

    [Fact]
    public void AFinishedRaceLogsARatingEventAndLeavingItAsksForARating()
    {
        // With two events already counted, the finished race with 2500 points makes the rating
        // prompt due. Leaving the race then shows the prompt once and no interstitial.
        UniRate.Instance.eventCount = 2;
        int shown = SupersonicAgent.interstitialsShown;
        StartRace();
        LevelsManager.instance.currentLevel.levelStatistic.LastScore = 2500;
        GameplayController.EndGame();
        Assert.True((bool)Rate("ShouldShowRateMe"));
        GameplayController.ExitGame();
        Assert.Equal(1, UniRate.Instance.promptsShown);
        Assert.Equal(shown, SupersonicAgent.interstitialsShown);
    }

    [Fact]
    public void RatingNeedsMoreStarsThanTheThresholdsOutsideFreestyle()
    {
        // Sets the private thresholds by reflection: starsRequiredToLogEvent to 1 and
        // starsRequiredToTryToShowPopup to 2.
        var rate = Rate();
        foreach (var threshold in new[] { "starsRequiredToLogEvent", "starsRequiredToTryToShowPopup" })
            rate.GetType().GetField(threshold, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rate, threshold.Contains("Log") ? 1 : 2);
        var level = LevelsManager.instance.zoneSeasonManager.seasons[1].pureLevels[0];
        LevelsManager.instance.currentLevel = level;
        UniRate.Instance.eventsUntilPrompt = 1;
        // Scores 50, 200 and 420 on the first level of the second season. 50 logs nothing, 200
        // logs an event without making the prompt due, and 420 does both.
        foreach (var race in new[] { Tuple.Create(50, 0, false), Tuple.Create(200, 1, false), Tuple.Create(420, 2, true) })
        {
            level.levelStatistic.LastScore = race.Item1;
            Rate("LogEvent");
            Assert.Equal(race.Item2, UniRate.Instance.eventCount);
            Assert.Equal(race.Item3, (bool)Rate("ShouldShowRateMe"));
        }
        // In freestyle a score of 0 still logs the event and makes the prompt due, so the star
        // thresholds do not apply there.
        CareerModeManager.careerMode = CareerMode.FREESTYLE;
        level.levelStatistic.LastScore = 0;
        Rate("LogEvent");
        Assert.Equal(3, UniRate.Instance.eventCount);
        Assert.True((bool)Rate("ShouldShowRateMe"));
    }
}
