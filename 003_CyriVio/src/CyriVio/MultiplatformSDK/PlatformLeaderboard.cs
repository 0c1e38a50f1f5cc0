/*
 * Routes leaderboard calls made with game-side ids to the platform service, translating each id
 * through the dictionary given to InitializeLeaderboard. Every public call first checks that game
 * services are available and that the dictionary was set, logging and returning otherwise. Ids
 * missing from the dictionary are ignored without a log. The id sent comes from
 * MulitPlatformLeaderboard.GetPlatformId, which depends on the runtime platform.
 */
using System.Collections.Generic;

namespace CyriVio.MultiplatformSDK
{
    public static class PlatformLeaderboard
    {
        internal interface IPlatformLeaderboard
        {
            void SetLeaderboardValue(string id, long value);
            void ShowLeaderboard(string id);
        }

        private static IPlatformLeaderboard m_platformLeaderboard;
        private static Dictionary<string, MulitPlatformLeaderboard> m_leaderboardDictionary;

        static PlatformLeaderboard()
        {
            // The back end is bound once, when the class is first touched.
            m_platformLeaderboard = AndroidSDKCommunicator.Instance;
        }

        public static void InitializeLeaderboard(Dictionary<string, MulitPlatformLeaderboard> leaderboardDictionary)
        {
            m_leaderboardDictionary = leaderboardDictionary;
        }

        public static void SetLeaderboardValue(string gameLeaderboardID, long incrementValue)
        {
            if (!IsAvailable())
            {
                return;
            }
            if (!m_leaderboardDictionary.ContainsKey(gameLeaderboardID))
            {
                return;
            }
            m_platformLeaderboard.SetLeaderboardValue(m_leaderboardDictionary[gameLeaderboardID].GetPlatformId(), incrementValue);
        }

        public static void ShowLeaderboard(string gameLeaderboardID)
        {
            if (!IsAvailable())
            {
                return;
            }
            if (!m_leaderboardDictionary.ContainsKey(gameLeaderboardID))
            {
                return;
            }
            m_platformLeaderboard.ShowLeaderboard(m_leaderboardDictionary[gameLeaderboardID].GetPlatformId());
        }

        /// <summary>
        /// Logs which precondition failed; unavailable game services are checked before a missing
        /// dictionary.
        /// </summary>
        private static bool IsAvailable()
        {
            if (!PlatformConnector.GameServicesAvailable)
            {
                DalviVanLog.Log("Called unavailable module PlatformLeaderboard");
            } else if (m_leaderboardDictionary == null)
            {
                DalviVanLog.Log("Called uninitialzed module PlatformLeaderboard");
            } else
            {
                return true;
            }
            return false;
        }
    }
}
