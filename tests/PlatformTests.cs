/*
 * Drives the game's platform layer through a fresh program and a fake platform activity. It covers
 * sign-in, achievements, leaderboards, local reminders, Facebook requests and push tokens.
 * PlatformTests runs scripted taps and waits, then reads what reached Activity.Instance or the
 * fake servers. Dispose undoes the static changes the tests make. PlatformRulesTests checks
 * smaller units on their own: notification ids and skipped cancels, a plug-in that failed to load,
 * and per-platform leaderboard ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyriVio.MultiplatformSDK;
using Facebook.Unity;
using GamePlay;
using UnityEngine;
using Xunit;
using Activity = Gardetia.SDK.Activity;

public class PlatformTests : FreshProgramTest
{
    const string Menu = "GUI/Panel Main Menu/";
    /// <summary>
    /// Reminder ids are built as key=value&amp; pairs, so the time-shift reminder context gives
    /// this id.
    /// </summary>
    const string TimeshiftReminder = "reminder=timeshift&";

    static PushWooshManager Reminders { get { return IndependetSingletonBehaviour<PushWooshManager>.instance; } }

    /// <summary>
    /// Tests change these statics directly, so they are reset here before the base teardown; the
    /// next test then starts with a Google account available and no leftover gift request.
    /// </summary>
    public override void Dispose()
    {
        Activity.googleAccountAvailable = true;
        FacebookSocialUtil.requestsToAccept.Clear();
        FacebookBackend.Requests.RemoveAll(r => r.Id == "9101");
        base.Dispose();
    }

    [Fact]
    public void SigningInShowsTheAchievementsAndLeaderboardsButtonsThatOpenThePlatformsLists()
    {
        Assert.True(SocialManager.Authenticated);
        Assert.True(Activity.Instance.signedIn);
        Run("tap " + Menu + "buttonAchievements");
        Run("tap " + Menu + "buttonLeaderboards");
        Assert.Equal(new[] { "achievements", "leaderboards" }, Activity.Instance.shown);

        // The buttons are optional: a menu without the achievements button still sets the other.
        var menu = GUIMainMenu.instance;
        // The real button is kept so the finally block can put it back whatever happens in
        // AfterLoginOnStart.
        var achievements = menu.buttonAchievements;
        menu.buttonAchievements = null;
        try
        {
            menu.AfterLoginOnStart(false);
        }
        finally
        {
            menu.buttonAchievements = achievements;
        }
        // With achievements null, AfterLoginOnStart(false) still reaches the leaderboards button
        // and hides it.
        Assert.False(Shown(Menu + "buttonLeaderboards"));
    }

    [Fact]
    public void WhileNotSignedInTheButtonsHideAndNothingReachesThePlatform()
    {
        // The player loop is reset and a new process started so sign-in runs again with no Google
        // account available.
        PlayerLoop.Reset();
        NewProcess();
        Activity.googleAccountAvailable = false;
        Player.Program.Start();
        Assert.False(SocialManager.Authenticated);
        Assert.False(Shown(Menu + "buttonAchievements"));
        Assert.False(Shown(Menu + "buttonLeaderboards"));
        // Each call is made while signed out; the empty lists below show none of them reached the
        // platform.
        SocialManager.ShowAllAchievements();
        SocialManager.CompleteWatchVideo();
        SocialManager.ShowLeaderboard(LevelsManager.instance.zoneSeasonManager.seasons[1].pureLevels[0]);
        Assert.Empty(Activity.Instance.shown);
        Assert.Empty(Activity.Instance.unlockedAchievements);
    }

    [Fact]
    public void VideosAndCashFromTracksReportTheirAchievements()
    {
        Run("wait 2");
        Run("tap " + Bar + "earnCoins/earnCoinsPanel");
        Assert.Contains("achievement_watch_video", Activity.Instance.unlockedAchievements);
        PlayerResources.timeShift.SetMaxTimeShift();
        // Each call adds one step to the time-shift videos achievement, so two calls give 2.
        PlayerResources.timeShift.SetMaxTimeShift();
        SocialManager.EarnCashFromTracksAchievement(300);
        // Cash amounts add up as steps: 300 + 200 = 500.
        SocialManager.EarnCashFromTracksAchievement(200);
        Assert.Equal(2, Activity.Instance.achievementSteps["achievement_timeshift_videos"]);
        Assert.Equal(500, Activity.Instance.achievementSteps["achievement_cash_from_tracks"]);
    }

    [Fact]
    public void TheRideScreensLeaderboardButtonSetsAndShowsTheLevelsBoardOnlyWhileSignedIn()
    {
        Run("tap " + Menu + "buttonRide");
        Run("tap GUI/Panel Ride/Choose Mission/panelZones/content/zone_Spring_1");
        LevelsManager.instance.currentLevel.levelStatistic.BestScore = 1234;
        // Pressing the button submits the level's best score to that zone's board and then shows
        // it.
        Run("tap GUI/Panel Ride/Choose Mission/leaderboardButton");
        Assert.Equal("leaderboard leaderboard_zone_Spring_1", Activity.Instance.shown.Last());
        Assert.Equal(1234, Activity.Instance.leaderboardScores["leaderboard_zone_Spring_1"]);
        PlatformConnector.DisconnectFromPlatform();
        Run("tap GUI/Panel Ride/Choose Mission/leaderboardButton");
        // After disconnecting, the second tap adds nothing, so the one earlier entry stays alone.
        Assert.Single(Activity.Instance.shown);
    }

    [Fact]
    public void UsingTheTimeShiftSchedulesTheFullAgainReminderAndFillingItCancelsIt()
    {
        PlayerResources.timeShift.maxTimeInSec = 5;
        PlayerResources.timeShift.TurnOn();
        // No reminder is scheduled while the time shift is running.
        Run("wait 2");
        Assert.False(Activity.Instance.notifications.ContainsKey(TimeshiftReminder));
        PlayerResources.timeShift.TurnOff();
        Run("wait 1");
        var due = Activity.Instance.notifications[TimeshiftReminder].Value;
        // Turning it off schedules the full-again reminder about timeToRespanInSec ahead, allowing
        // 60 seconds early and 2 seconds late.
        Assert.InRange((due - DateTime.Now).TotalSeconds, PlayerResources.timeShift.timeToRespanInSec - 60, PlayerResources.timeShift.timeToRespanInSec + 2);
        PlayerResources.timeShift.SetMaxTimeShift();
        // Filling the time shift cancels the pending reminder.
        Assert.False(Activity.Instance.notifications.ContainsKey(TimeshiftReminder));
    }

    [Fact]
    public void AFacebookGiftSchedulesItsReminderAndTheLoginGivesTheUserToTheNotifications()
    {
        FacebookSocialUtil.requestsToAccept.Clear();
        FacebookBackend.Requests.RemoveAll(r => r.ToId == "1001");
        // The request's data marks it as a gift, which is why a gift reminder is expected after
        // the Facebook login.
        FacebookBackend.Requests.Add(new FacebookRequest { Id = "9101", FromId = "1002", FromName = "Anna Drift", ToId = "1001", Data = "{\"rt\":\"gft\"}" });
        Run("tap " + Menu + "buttonFacebook");
        Assert.True(RealTime.Wait(() => Activity.Instance.notifications.ContainsKey("reminder=gift&"), 10));
        // The Facebook login passes the user's name and id into the notification config.
        Assert.Equal("Player One", Reminders.config.UserName);
        Assert.Equal("1001", Reminders.config.FacebookId);
    }

    [Fact]
    public void ThePushTokenIsStoredOnTheServerForThePlayer()
    {
        Run("tap " + Menu + "buttonFacebook");
        string key = "com.CyriVio.DriftZone2/";
        Assert.True(RealTime.Wait(() => FacebookSocialUtil.playerId != 0, 10));
        key += FacebookSocialUtil.playerId;
        var tokens = Player.Services.PaymentServer.PushTokens;
        // The token is stored asynchronously, so the dictionary is polled under a lock on the
        // server object.
        Assert.True(RealTime.Wait(() => { lock (Player.Services.PaymentServer) return tokens.ContainsKey(key); }, 10));
        Assert.Contains(Activity.Instance.deviceId, tokens[key]);
        // The stored raw token is "push-" followed by the first 16 characters of the device id.
        Assert.Equal("push-" + Activity.Instance.deviceId.Substring(0, 16), RemoteNotifications.GetStoredRawToken());
    }
}

public class PlatformRulesTests : GameTest
{
    /// <summary>
    /// A fake platform that records each schedule and cancel as a string, so the test can compare
    /// the exact call order.
    /// </summary>
    class Platform : LocalNotificationsProxy.IPlatformLocalNotifications
    {
        public readonly List<string> calls = new List<string>();
        public void Initialize(LocalNotificationsProxy.ILocalNotificationsConfig config) { }
        public void ScheduleNotification(string message, string id, long seconds) { calls.Add("schedule " + id + " " + seconds); }
        public void CancelNotification(string id) { calls.Add("cancel " + id); }
    }

    [Fact]
    public void NotificationIdsComeFromTheSortedContextAndRepeatedCancelsAreSkipped()
    {
        var platform = new Platform();
        var proxy = new LocalNotificationsProxy(platform, s => { });
        // The context is sorted by key, so the id is "a=1&b=x&" whatever order the pairs were
        // added in.
        var context = new SortedDictionary<string, object> { { "b", "x" }, { "a", 1 } };
        proxy.ScheduleNotifcation("hello", context, 5, 2, 1, 1);
        proxy.ScheduleNotifcation("plain");
        // Passing true skips a cancel when the same id was already cancelled since it was last
        // scheduled, so the second such call records nothing.
        proxy.CancelNotification(context, true);
        proxy.CancelNotification(context, true);
        // Without the flag the cancel is always passed on.
        proxy.CancelNotification(context);
        proxy.ScheduleNotifcation("again", context, 1);
        proxy.CancelNotification(context, true);
        Assert.Equal(new[] { "schedule a=1&b=x& 90125", "schedule plain 0", "cancel a=1&b=x&", "cancel a=1&b=x&", "schedule a=1&b=x& 1", "cancel a=1&b=x&" }, platform.calls);
    }

    /// <summary>
    /// A plug-in call that fails (the plug-in did not load) answers its caller with failure at once
    /// and leaves the next request free to reach the plug-in.
    /// </summary>
    [Fact]
    public void AFailedPluginCallAnswersFailureAndTheNextCallReachesThePlugin()
    {
        // Reflection reaches the non-public singleton and its m_plugin field so the plug-in can be
        // swapped for null and back.
        var sdk = (AndroidSDKCommunicator)typeof(AndroidSDKCommunicator).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var plugin = typeof(AndroidSDKCommunicator).GetField("m_plugin", BindingFlags.Instance | BindingFlags.NonPublic);
        object loaded = plugin.GetValue(sdk);
        var answers = new List<string>();
        var config = new PlatformConnector.PlatformConnectorConfig { GameServices = true };
        // The pass with null comes first and the loaded plug-in second, so the communicator is
        // left with its plug-in afterwards.
        foreach (object state in new[] { null, loaded })
        {
            plugin.SetValue(sdk, state);
            sdk.ConnectToPlatform(config, (ok, id) => answers.Add("connect " + ok));
            sdk.GetAuthToken((ok, token) => answers.Add("auth " + ok));
            sdk.GetNotificationToken(token => answers.Add("push " + (token != null)));
        }
        Assert.Equal(new[] { "connect False", "auth False", "push False", "connect True", "auth True", "push True" }, answers);
    }

    [Fact]
    public void EachPlatformHasItsOwnIdsAndOtherPlatformsNone()
    {
        var boards = MulitPlatformLeaderboard.GenerateDictionary(new[] { "zone" }, new[] { "google" }, new[] { "ios" });
        // An empty Google id list with no iOS list produces no dictionary.
        Assert.Null(MulitPlatformLeaderboard.GenerateDictionary(new[] { "zone" }, new string[0], null));
        try
        {
            // The test runs as Android, which returns the Google id; iPhone returns the iOS id and
            // any other platform returns null.
            Assert.Equal("google", boards["zone"].GetPlatformId());
            Application.platform = RuntimePlatform.IPhonePlayer;
            Assert.Equal("ios", boards["zone"].GetPlatformId());
            Application.platform = RuntimePlatform.WindowsPlayer;
            Assert.Null(boards["zone"].GetPlatformId());
        }
        finally
        {
            // Android is restored so the platform change does not leak into other tests.
            Application.platform = RuntimePlatform.Android;
        }
    }
}
