/*
 * Holds one leaderboard's Google Play and iOS ids and picks the one for the running platform;
 * GenerateDictionary pairs game ids with the platform id arrays by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MulitPlatformLeaderboard
{
    public string m_googleLeaderboardID;
    public string m_iosLeaderboardID;

    public MulitPlatformLeaderboard()
    {

    }

    public static Dictionary<string, MulitPlatformLeaderboard> GenerateDictionary(string[] gameIDs, 
        string[] googleIDs, string[] iosIDs)
    {
        // Either id array may be null, which leaves that platform's ids null; a non-null array of
        // another length makes the whole call return null.
        if ((googleIDs != null && gameIDs.Length != googleIDs.Length) ||
            (iosIDs != null && gameIDs.Length != iosIDs.Length))
        {
            return null;
        }

        var MultiPlatformLeaderboards = new Dictionary<string, MulitPlatformLeaderboard>();

        for (int i = 0; i < gameIDs.Length; i++)
        {
            var leaderboard = new MulitPlatformLeaderboard();
            if (googleIDs != null)
            {
                leaderboard.m_googleLeaderboardID = googleIDs[i];
            }
            if (iosIDs != null)
            {
                leaderboard.m_iosLeaderboardID = iosIDs[i];
            }

            // Add throws on a duplicate game id.
            MultiPlatformLeaderboards.Add(gameIDs[i], leaderboard);
        }

        return MultiPlatformLeaderboards;
    }

    /// <summary>
    /// Returns null in the editor and on any other platform, and PlatformLeaderboard sends that
    /// null on as the id.
    /// </summary>
    public string GetPlatformId()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return m_googleLeaderboardID;
            case RuntimePlatform.IPhonePlayer:
                return m_iosLeaderboardID;
            default:
                return null;
        }
    }
}
