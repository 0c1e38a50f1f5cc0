/*
 * Sets up push notifications once and registers this device's token with the toster servers.
 * Initialize stores the config, initializes the platform object and asks it for a token. When the
 * token arrives, a coroutine on the config's OwnerBehaviour posts it as JSON to each toster in
 * ServerRequests.TosterServers in turn until one accepts it. That list is read when the coroutine
 * runs, so ServerRequests must have loaded its server lists by then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public static class RemoteNotifications
    {
        internal interface IPlatformRemoteNotifications
        {
            void Initialize(IRemoteNotificationsConfig config);
            void GetNotificationToken(Action<NotificationToken> tokenReceived);
            string GetStoredRawToken();
        }

        public interface IRemoteNotificationsConfig
        {
            string GameId { get; }
            string PlayerId { get; }
            string GCMSender { get; }
            MonoBehaviour OwnerBehaviour { get; }
        }

        /// <summary>
        /// Filled with GameId and PlayerId, then appended to each toster's host:port text.
        /// </summary>
        private const string STORE_TOKEN_ENDPOINT = "/notifications/{0}/{1}/token/store";

        private static IPlatformRemoteNotifications m_platformRemoteNotifications;
        private static bool m_initialized;
        private static IRemoteNotificationsConfig m_config;

        static RemoteNotifications()
        {
            m_platformRemoteNotifications = AndroidSDKCommunicator.Instance;
        }

        public static void Initialize(IRemoteNotificationsConfig config)
        {
            if (m_initialized)
            {
                DalviVanLog.Log("Notifications module already initialized");
                return;
            }
            m_config = config;
            m_platformRemoteNotifications.Initialize(config);
            // Set before the token request, so a second Initialize is refused even while the token
            // is still pending.
            m_initialized = true;
            m_platformRemoteNotifications.GetNotificationToken(OnTokenReceived);
        }

        private static void OnTokenReceived(NotificationToken token)
        {
            // A null token means the platform could not supply one; nothing is sent.
            if (token == null)
            {
                DalviVanLog.Log("Failed to obtain notification token");
                return;
            }
            DalviVanLog.Log("Storing notification token");
            m_config.OwnerBehaviour.StartCoroutine(StoreToken(token));
        }

        private static IEnumerator StoreToken(NotificationToken token)
        {
            string endpoint = String.Format(STORE_TOKEN_ENDPOINT, m_config.GameId, m_config.PlayerId);
            string serializedToken = JsonConvert.SerializeObject(token);
            var headers = new Dictionary<string, string>() { { "Content-Type", "text/json" } };
            foreach (var toster in ServerRequests.TosterServers)
            {
                using (
                    var www = new WWW(string.Concat(toster.ToString(), endpoint), Encoding.UTF8.GetBytes(serializedToken),
                        headers))
                {
                    yield return www;
                    if (String.IsNullOrEmpty(www.error))
                    {
                        DalviVanLog.Log("Successfully stored notification token");
                        // Stops at the first toster that answers without error; only a failure
                        // moves on to the next one.
                        yield break;
                    }
                    DalviVanLog.Log("Error in request to store notification token: {0}", www.error);
                }
            }
            DalviVanLog.Log("Failed to store notification token");
        }

        public static void GetNotificationToken(Action<NotificationToken> tokenReceived)
        {
            if (!IsInitialized())
            {
                return;
            }
            m_platformRemoteNotifications.GetNotificationToken(tokenReceived);
        }

        /// <summary>
        /// Unlike GetNotificationToken, this does not check that Initialize ran.
        /// </summary>
        public static string GetStoredRawToken()
        {
            return m_platformRemoteNotifications.GetStoredRawToken();
        }

        private static bool IsInitialized()
        {
            if (!m_initialized)
            {
                DalviVanLog.Log("Attempting to call uninitialized module RemoteNotifications");
            }
            return m_initialized;
        }
    }
}
