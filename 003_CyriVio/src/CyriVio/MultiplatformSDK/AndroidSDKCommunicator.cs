/*
 * Bridges Unity code to a native Android plugin for alerts, local and remote notifications, Google
 * sign-in, auth tokens, achievements and leaderboards. Instance creates a persistent GameObject
 * whose name is handed to the plugin, so the plugin can send results back by calling named methods
 * on it, such as AlertButtonPressed. Each asynchronous request stores its callback in a field,
 * passes the reply method's name to the plugin, and clears the field when the reply arrives or the
 * call fails; while the field is set, further requests are refused. The notification token is
 * cached both in memory and in PlayerPrefs.
 */
using System;
using System.Text;
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public class AndroidSDKCommunicator : MonoBehaviour, NativeAlert.IPlatformNativeAlert, PlatformAchievements.IPlatformAchievements,
        PlatformConnector.IPlatformConnector, PlatformLeaderboard.IPlatformLeaderboard,
        RemoteNotifications.IPlatformRemoteNotifications, LocalNotificationsProxy.IPlatformLocalNotifications
    {
        private const string ANDROID_CLASS_PATH = "com.gardetia.SDK.Activity";
        private const string NOTIFICATION_TOKEN = "NotificationTokenV2";
        /// <summary>
        /// Stays null if SetSDK failed; CallPluginMethod then catches the resulting exception and
        /// returns false.
        /// </summary>
        AndroidJavaObject m_plugin;
        private static AndroidSDKCommunicator m_instance = null;
        private AndroidSDKCommunicator() { }

        /// <summary>
        /// Non-null while an alert is open, and it also serves as the busy flag read by
        /// CanShowAlert.
        /// </summary>
        public Action<int> m_buttonPressedAction = null;
        private Action<NotificationToken> m_notificationTokenAction = null;
        private NotificationToken m_notificationToken = null;
        private string m_notifTitle = null;
        private string m_notifIconName = null;
        private string m_notifGCMSender = null;
        private string m_notifSound = null;
        private Action<bool, string> m_googleConnectionStatus = null;
        private Action<bool, string> m_getTokenAction = null;

        void RemoteNotifications.IPlatformRemoteNotifications.Initialize(RemoteNotifications.IRemoteNotificationsConfig config)
        {
            m_notifGCMSender = config.GCMSender;
        }

        void LocalNotificationsProxy.IPlatformLocalNotifications.Initialize(LocalNotificationsProxy.ILocalNotificationsConfig config)
        {
            m_notifTitle = config.Title;
            m_notifIconName = config.IconName;
            m_notifSound = config.SoundName;
        }

        internal static AndroidSDKCommunicator Instance
        {
            get
            {
                if (m_instance == null)
                {
                    // A new GameObject hosts the component, and SetSDK runs afterwards so the
                    // object's name can be passed to the plugin as the reply target.
                    m_instance = new GameObject("AndroidListener").AddComponent<AndroidSDKCommunicator>();
                    m_instance.SetSDK();
                }
                return m_instance;
            }
        }

        public PlatformConnector.ServicePlatform Platform => PlatformConnector.ServicePlatform.Google;

        void Start()
        {
            // Keeps the listener alive across scene loads so plugin replies can still reach it.
            DontDestroyOnLoad(this);
        }

        void SetSDK()
        {
            try
            {
                using (var actClass = new AndroidJavaClass(ANDROID_CLASS_PATH))
                {
                    // Passes the reply object's name and the debug-log flag, and keeps the
                    // returned object for every later call.
                    m_plugin = actClass.CallStatic<AndroidJavaObject>("SetSDK", new object[2] { gameObject.name, DalviVanLog.ShowDebug });
                }
            }
            catch (Exception ex)
            {
                DalviVanLog.Log("Android set SDK Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false instead of throwing, so callers can roll back the pending callback they
        /// just stored.
        /// </summary>
        bool CallPluginMethod(string methodName, params object[] args)
        {
            try
            {
                m_plugin.Call(methodName, args);
            }
            catch (Exception ex)
            {
                DalviVanLog.Log("Android Plugin Error in method '{0}': {1}", methodName, ex.Message);
                return false;
            }
            return true;
        }

        public bool ShowAlert(string title, string message, string[] buttonTitles, Action<int> buttonPressedAction)
        {
            // Only one alert may be open at a time; a second request returns false and leaves the
            // pending callback in place.
            if (m_buttonPressedAction != null)
            {
                return false;
            }
            m_buttonPressedAction = buttonPressedAction;
            // "AlertButtonPressed" is the method the plugin calls back with the pressed index.
            if (!CallPluginMethod("ShowAlertView", title, message, buttonTitles, "AlertButtonPressed"))
            {
                m_buttonPressedAction = null;
                return false;
            }
            return true;
        }

        public bool CanShowAlert()
        {
            return m_buttonPressedAction == null;
        }

        void AlertButtonPressed(string buttonIndex)
        {
            if (m_buttonPressedAction != null)
            {
                // The plugin sends the index as text, so "1" becomes 1; the callback is cleared
                // after it runs so a new alert can open.
                m_buttonPressedAction.Invoke(int.Parse(buttonIndex));
                m_buttonPressedAction = null;
            }
        }

        public void GetNotificationToken(Action<NotificationToken> tokenReceived)
        {
            LoadNotificationToken();
            // A cached or stored token answers at once without calling the plugin.
            if (m_notificationToken != null)
            {
                tokenReceived(m_notificationToken);
            }
            else
            {
                // A request is already waiting on the plugin, so this caller gets null right away
                // and the pending callback is not replaced.
                if (m_notificationTokenAction != null)
                {
                    tokenReceived(null);
                    return;
                }
                m_notificationTokenAction = tokenReceived;
                if (!CallPluginMethod("GetNotificationToken", m_notifGCMSender, "ReceiveNotificationToken"))
                {
                    m_notificationTokenAction = null;
                    tokenReceived(null);
                }
            }
        }

        void LoadNotificationToken()
        {
            if (m_notificationToken == null)
            {
                // Loads from PlayerPrefs only while nothing is cached; what an absent stored value
                // yields is left to NotificationToken.FromString.
                m_notificationToken = NotificationToken.FromString(PlayerPrefs.GetString(NOTIFICATION_TOKEN, string.Empty));
            }
        }

        void SaveNotificationToken()
        {
            if (m_notificationToken != null)
            {
                PlayerPrefs.SetString(NOTIFICATION_TOKEN, m_notificationToken.ToString());
                PlayerPrefs.Save();
            }
        }

        void ReceiveNotificationToken(string token)
        {
            // A token that is already known is kept, and a new one is built only when none is
            // cached and the reply is non-empty.
            if (m_notificationToken == null && !string.IsNullOrEmpty(token))
            {
                // The reply holds the device id and the token text around a "#DEV#" separator; for
                // example, "abc#DEV#xyz" gives DeviceId "abc" and Token as the UTF-8 bytes of
                // "xyz".
                string[] splitToken = token.Split(new string[] { "#DEV#" }, StringSplitOptions.RemoveEmptyEntries);
                m_notificationToken = new NotificationToken
                {
                    DeviceId = splitToken[0],
                    Platform = "android",
                    Token = Encoding.UTF8.GetBytes(splitToken[1])
                };
                SaveNotificationToken();
            }
            // The waiting callback receives the cached token, which stays null if the reply was
            // empty and nothing was stored.
            if (m_notificationTokenAction != null)
            {
                m_notificationTokenAction(m_notificationToken);
                m_notificationTokenAction = null;
            }
        }

        public string GetStoredRawToken()
        {
            LoadNotificationToken();
            if (m_notificationToken == null)
            {
                return null;
            }
            // Token bytes were produced by UTF-8 encoding the reply text, so decoding them returns
            // that text.
            return Encoding.UTF8.GetString(m_notificationToken.Token);
        }

        public void ScheduleNotification(string message, string id, long secondsInterval)
        {
            // Title, icon and sound come from the local-notifications Initialize and remain null
            // until it has run.
            CallPluginMethod("ScheduleNotification", m_notifTitle, message, id, m_notifIconName, secondsInterval, m_notifSound);
        }

        public void CancelNotification(string id)
        {
            CallPluginMethod("CancelNotification", id);
        }

        public void ConnectToPlatform(PlatformConnector.PlatformConnectorConfig config, Action<bool, string> connectionStatusAction)
        {
            // A connection attempt is already pending, so this caller is told it failed and the
            // pending callback is not replaced.
            if (m_googleConnectionStatus != null)
            {
                connectionStatusAction(false, null);
                return;
            }
            m_googleConnectionStatus = connectionStatusAction;
            if (!CallPluginMethod("ConnectGoogle", config.GameServices, "ConnectGoogleStatus"))
            {
                m_googleConnectionStatus = null;
                connectionStatusAction(false, null);
            }
        }

        void ConnectGoogleStatus(string statusString)
        {
            DalviVanLog.Log("statusString: " + statusString);
            if (m_googleConnectionStatus != null)
            {
                // The first character "1" means success and the rest is the id, so "1abc" gives
                // (true, "abc") and "0" gives (false, "").
                bool status = statusString[0].ToString() == "1";
                string id = statusString.Substring(1);
                m_googleConnectionStatus(status, id);
                m_googleConnectionStatus = null;
            }
        }
        
        public void DisconnectFromPlatform()
        {
            CallPluginMethod("DisconnectGoogle");
        }

        public void GetAuthToken(Action<bool, string> getTokenAction)
        {
            if (m_getTokenAction != null)
            {
                getTokenAction(false, null);
                return;
            }

            m_getTokenAction = getTokenAction;
            if (!CallPluginMethod("GetAuthorizationToken", "AuthTokenResponse"))
            {
                m_getTokenAction = null;
                getTokenAction(false, null);
            }
        }

        void AuthTokenResponse(string statusString)
        {
            DalviVanLog.Log("AuthTokenResponse: " + statusString);
            if (m_getTokenAction != null)
            {
                // Uses the same prefix format as ConnectGoogleStatus, but the token is read only
                // on success, so a failure passes null.
                bool status = statusString[0].ToString() == "1";
                string token = null;
                if (status)
                {
                    token = statusString.Substring(1);
                }
                m_getTokenAction(status, token);
                m_getTokenAction = null;
            }
        }

        public void UnlockAchievement(string achievementID)
        {
            CallPluginMethod("UnlockAchievement", achievementID);
        }

        public void IncrementAchievement(string achievementID, int incrementValue)
        {
            CallPluginMethod("IncrementAchievement", achievementID, incrementValue);
        }

        public void SetAchievement(string achievementID, int incrementValue)
        {
            CallPluginMethod("SetAchievementStep", achievementID, incrementValue);
        }

        public void ShowAchievements()
        {
            CallPluginMethod("ShowAchievements");
        }

        public void SetLeaderboardValue(string leaderboardID, long incrementValue)
        {
            CallPluginMethod("SetLeaderboard", leaderboardID, incrementValue);
        }

        public void ShowLeaderboard(string leaderboardID)
        {
            CallPluginMethod("ShowLeaderboard", leaderboardID);
        }
    }
}
