/*
 * Caches leaderboard pages fetched through PHPBinding, keyed by a prefix for the board kind plus
 * the query parameters. Each Fetch method returns the cached LeaderboardData while its
 * validityEndTime is still ahead of the current UTC time. Otherwise it requests the page and
 * routes the response to OnLeaderboardDownload, which parses it, stores it and calls back. So the
 * callback runs at once on a cache hit and later, or never, on a request.
 */
using UnityEngine;

class LeaderboardManager: SingletonBehaviour<LeaderboardManager>
{
    /// <summary>
    /// Taken from the same GameObject; Awake must run before any Fetch call.
    /// </summary>
    private PHPBinding _phpBinding;
    private System.Collections.Generic.Dictionary<string, LeaderboardData> leaderboardCache = new System.Collections.Generic.Dictionary<string, LeaderboardData>();

    private void Awake()
    {
        _phpBinding = GetComponent<PHPBinding>();
        // Registers itself as the singleton instance.
        instance = this;
    }

    public void FetchGlobalLeaderboard(int offset, int count, System.Action<LeaderboardData> callback)
    {
        // E.g. offset 0 and count 50 give key "g_0_50".
        var key = "g_" + offset + "_" + count;
        // A missing or expired entry triggers a new request; otherwise the cached page is returned
        // synchronously.
        if (!leaderboardCache.ContainsKey(key) || leaderboardCache[key].validityEndTime < System.DateTime.UtcNow)
        {
            // The global board passes no level, locale or friend list; the other Fetch methods
            // fill in those same positions.
            _phpBinding.FetchLeaderboard(offset, count, null, 0, null, null, (succeed, text, data) =>
            {
                OnLeaderboardDownload(key, callback, succeed, text);
            });
        }
        else
        {
            callback(leaderboardCache[key]);
        }
    }

    public void FetchLocalLeaderboard(int offset, int count, string locale, System.Action<LeaderboardData> callback)
    {
        var key = "l_" + offset + "_" + count;
        if (!leaderboardCache.ContainsKey(key) || leaderboardCache[key].validityEndTime < System.DateTime.UtcNow)
        {
            _phpBinding.FetchLeaderboard(offset, count, null, 0, locale, null, (succeed, text, data) =>
            {
                OnLeaderboardDownload(key, callback, succeed, text);
            });
        }
        else
        {
            callback(leaderboardCache[key]);
        }
    }

    public void FetchGlobalLeaderboardForLevel(int offset, int count, int levelId, int trackId, System.Action<LeaderboardData> callback)
    {
        var key = "gl_" + offset + "_" + count + "_" + levelId + "_" + trackId;
        if (!leaderboardCache.ContainsKey(key) || leaderboardCache[key].validityEndTime < System.DateTime.UtcNow)
        {
            _phpBinding.FetchLeaderboard(offset, count, levelId, trackId, null, null, (succeed, text, data) =>
            {
                OnLeaderboardDownload(key, callback, succeed, text);
            });
        }
        else
        {
            callback(leaderboardCache[key]);
        }
    }

    public void FetchLocalLeaderboardForLevel(int offset, int count, int levelId, int trackId, string locale, System.Action<LeaderboardData> callback)
    {
        var key = "ll_" + offset + "_" + count + "_" + levelId + "_" + trackId;
        if (!leaderboardCache.ContainsKey(key) || leaderboardCache[key].validityEndTime < System.DateTime.UtcNow)
        {
            _phpBinding.FetchLeaderboard(offset, count, levelId, trackId, locale, null, (succeed, text, data) =>
            {
                OnLeaderboardDownload(key, callback, succeed, text);
            });
        }
        else
        {
            callback(leaderboardCache[key]);
        }
    }

    public void FetchFriendsLeaderboardForLevel(int offset, int count, int levelId, int trackId, string friendIds, System.Action<LeaderboardData> callback)
    {
        // Friend boards also send the player's id taken from FacebookSocialUtil.
        var key = "f_" + offset + "_" + count + "_" + levelId + "_" + trackId;
        if (!leaderboardCache.ContainsKey(key) || leaderboardCache[key].validityEndTime < System.DateTime.UtcNow)
        {			
            _phpBinding.FetchLeaderboard(offset, count, levelId, trackId, null, friendIds, (succeed, text, data) =>
            {
                OnLeaderboardDownload(key, callback, succeed, text);
            }, FacebookSocialUtil.playerId.ToString());
        }
        else
        {			
            callback(leaderboardCache[key]);
        }
    }

    public void FetchFriendsLeaderboard(int offset, int count, string friendIds, System.Action<LeaderboardData> callback)
    {
        var key = "fl_" + offset + "_" + count;
        if (!leaderboardCache.ContainsKey(key) || leaderboardCache[key].validityEndTime < System.DateTime.UtcNow)
        {
            _phpBinding.FetchLeaderboard(offset, count, null, 0, null, friendIds, (succeed, text, data) =>
            {
                OnLeaderboardDownload(key, callback, succeed, text);
            }, FacebookSocialUtil.playerId.ToString());
        }
        else
        {
            callback(leaderboardCache[key]);
        }
    }

    /// <summary>
    /// A failed request never calls back. A response that parses replaces or adds the cache entry
    /// and is passed on. One that does not parse falls back to any older cached page for the key,
    /// expired or not, and calls back nothing if there is none.
    /// </summary>
    void OnLeaderboardDownload(string key, System.Action<LeaderboardData> callback, bool succeed, string text)
    {
        if (succeed)
        {
            var leaderboardData = LeaderboardData.Parse(text);
            if (leaderboardData != null)
            {
                if (leaderboardCache.ContainsKey(key))
                {
                    leaderboardCache[key] = leaderboardData;
                }
                else
                {
                    leaderboardCache.Add(key, leaderboardData);
                }
                callback(leaderboardData);
            }
            else
            {
                if (leaderboardCache.ContainsKey(key))
                {
                    callback(leaderboardCache[key]);
                }
            }
        }
    }
}
