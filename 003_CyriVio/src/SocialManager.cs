using System;
using System.Collections.Generic;
using CyriVio.MultiplatformSDK;
using GamePlay;
using UnityEngine;

/// <summary>
/// The game's front to the platform's social services (Google Play games services through the
/// SDK): sign-in, achievements and the levels' leaderboards. While not signed in the SDK drops
/// every call.
/// </summary>
public static class SocialManager
{
    class Achievement : IAchievementData
    {
        public string GoogleId { get; private set; }
        public Achievement(string googleId) { GoogleId = googleId; }
    }

    /// <summary>
    /// Unlocked by the first coin video, stepped by each time-shift video, and set to the total
    /// cash earned on tracks.
    /// </summary>
    public static readonly IAchievementData watchVideo = new Achievement("achievement_watch_video");
    public static readonly IAchievementData watchTimeshiftVideos = new Achievement("achievement_timeshift_videos");
    public static readonly IAchievementData cashFromTracks = new Achievement("achievement_cash_from_tracks");

    /// <summary>
    /// The game id of the leaderboard that stands for the platform's list of all leaderboards.
    /// </summary>
    public const string allLeaderboards = "all";

    const string cashFromTracksPreff = "ach_cash_tracks";

    public static bool Authenticated { get { return PlatformConnector.GameServicesAvailable; } }

    /// <summary>
    /// Signs in with game services; done gets the outcome (at once when already signed in).
    /// </summary>
    public static void Authenticate(Action<bool> done = null)
    {
        if (Authenticated)
        {
            if (done != null) done(true);
            return;
        }
        PlatformLeaderboard.InitializeLeaderboard(LevelLeaderboards());
        var config = new PlatformConnector.PlatformConnectorConfig();
        config.GameServices = true;
        PlatformConnector.ConnectToPlatform(config, (success, id) =>
        {
            Debug.Log("Platform sign-in: " + success + " " + id);
            if (done != null) done(success);
        });
    }

    /// <summary>
    /// One leaderboard for each zone and track level, under the level's preference name.
    /// </summary>
    static Dictionary<string, MulitPlatformLeaderboard> LevelLeaderboards()
    {
        var gameIds = new List<string> { allLeaderboards };
        var googleIds = new List<string> { string.Empty };
        LevelsManager.instance.Load();
        var seasons = LevelsManager.instance.zoneSeasonManager.GetPureSeasons(false);
        seasons.AddRange(LevelsManager.instance.trackSeasonManager.GetPureSeasons(false));
        foreach (var season in seasons)
            foreach (var level in season.pureLevels)
                if (!gameIds.Contains(level.preffName))
                {
                    gameIds.Add(level.preffName);
                    googleIds.Add("leaderboard_" + level.preffName);
                }
        return MulitPlatformLeaderboard.GenerateDictionary(gameIds.ToArray(), googleIds.ToArray(), null);
    }

    public static void ShowAllAchievements()
    {
        PlatformAchievements.ShowAchievements();
    }

    public static void ShowAllLeaderboards()
    {
        PlatformLeaderboard.ShowLeaderboard(allLeaderboards);
    }

    /// <summary>
    /// Sets the level's best score on its leaderboard, then shows it.
    /// </summary>
    public static void ShowLeaderboard(Level level)
    {
        if (!Authenticated)
            return;
        PlatformLeaderboard.SetLeaderboardValue(level.preffName, level.levelStatistic.BestScore);
        PlatformLeaderboard.ShowLeaderboard(level.preffName);
    }

    public static void CompleteWatchVideo()
    {
        PlatformAchievements.UnlockAchievement(watchVideo);
    }

    public static void CompleteWatchTimeshiftVideo()
    {
        PlatformAchievements.IncrementAchievement(watchTimeshiftVideos, 1);
    }

    /// <summary>
    /// The cash is added to the total kept in the preferences, also while signed out, and the
    /// total is the achievement's step.
    /// </summary>
    public static void EarnCashFromTracksAchievement(int cash)
    {
        int total = PlayerPrefs.GetInt(cashFromTracksPreff, 0) + Mathf.Max(0, cash);
        PlayerPrefs.SetInt(cashFromTracksPreff, total);
        PlatformAchievements.SetAchievement(cashFromTracks, total);
    }
}
