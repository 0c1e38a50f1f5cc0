/*
 * Forwards achievement unlock, increment, set and display requests to the Android communicator
 * only while PlatformConnector reports game services available and, for id-based calls, the
 * achievement has a non-empty id for the running platform; otherwise each call simply returns. The
 * extension method supplies that id: the Google id on Android and null everywhere else, so on any
 * other platform every id-based call does nothing.
 */
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    internal static class IAchievementDataExtension
    {
        internal static string GetPlatformId(this CyriVio.MultiplatformSDK.IAchievementData achiv)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return achiv.GoogleId;
            }

            return null;
        }
    }

    public static class PlatformAchievements
    {
        internal interface IPlatformAchievements
        {
            void UnlockAchievement(string achiv);
            void IncrementAchievement(string achiv, int incrementValue);
            void SetAchievement(string achiv, int incrementValue);
            void ShowAchievements();
        }

        private static IPlatformAchievements m_platformAchievements;

        static PlatformAchievements()
        {
            // Chosen once before the class is first used, whatever the platform.
            m_platformAchievements = AndroidSDKCommunicator.Instance;
        }

        public static void UnlockAchievement(CyriVio.MultiplatformSDK.IAchievementData achiv)
        {
            if (!IsAvailable())
            {
                return;
            }

            if (string.IsNullOrEmpty(achiv.GetPlatformId()))
            {
                return;
            }
            m_platformAchievements.UnlockAchievement(achiv.GetPlatformId());
        }

        public static void IncrementAchievement(CyriVio.MultiplatformSDK.IAchievementData achiv, int incrementValue)
        {
            if (!IsAvailable())
            {
                return;
            }

            if (string.IsNullOrEmpty(achiv.GetPlatformId()))
            {
                return;
            }
            m_platformAchievements.IncrementAchievement(achiv.GetPlatformId(), incrementValue);
        }

        /// <summary>
        /// The value in incrementValue is passed unchanged to the platform's SetAchievement.
        /// </summary>
        public static void SetAchievement(CyriVio.MultiplatformSDK.IAchievementData achiv, int incrementValue)
        {
            if (!IsAvailable())
            {
                return;
            }

            if (string.IsNullOrEmpty(achiv.GetPlatformId()))
            {
                return;
            }
            m_platformAchievements.SetAchievement(achiv.GetPlatformId(), incrementValue);
        }

        /// <summary>
        /// Needs only the availability check, not a platform id.
        /// </summary>
        public static void ShowAchievements()
        {
            if (!IsAvailable())
            {
                return;
            }
            m_platformAchievements.ShowAchievements();
        }

        /// <summary>
        /// Logs on every call while services are unavailable, then reads the flag again for the
        /// result.
        /// </summary>
        private static bool IsAvailable()
        {
            if (!PlatformConnector.GameServicesAvailable)
            {
                DalviVanLog.Log("Called unavailable module PlatformAchievements");
            }

            return PlatformConnector.GameServicesAvailable;
        }
    }
}
