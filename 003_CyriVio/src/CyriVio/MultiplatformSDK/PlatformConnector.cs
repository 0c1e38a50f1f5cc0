/*
 * Static front for signing in to a platform service. It forwards calls to one IPlatformConnector
 * chosen in the static constructor and keeps the outcome in its static properties.
 * ConnectToPlatform wraps the caller's callback so that, on success, Connected, Id and the
 * game-services request are stored before the caller hears back. DisconnectFromPlatform clears
 * Connected and Id.
 */
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public static class PlatformConnector
    {
        public enum ServicePlatform
        {
            None,
            Google,
            Apple,
            Facebook
        }

        public class PlatformConnectorConfig
        {
            public bool GameServices { get; set; }
            public string FacebookAppId { get; set; }
            public string FacebookToken { get; set; }
        }

        internal interface IPlatformConnector
        {
            ServicePlatform Platform { get; }
            void ConnectToPlatform(PlatformConnectorConfig config, System.Action<bool, string> statusAction);
            void DisconnectFromPlatform();
            void GetAuthToken(System.Action<bool, string> statusAction);
        }

        static IPlatformConnector m_connector;
        static bool m_requestGameServices = false;

        static PlatformConnector()
        {
            // Resolved once, on first use of the class, which also creates the Android listener
            // object.
            m_connector = AndroidSDKCommunicator.Instance;
        }

        public static bool Connected { get; private set; }
        public static string Id { get; private set; }
        public static string Locale { get; internal set; }
        public static string FullLocale { get; internal set; }
        public static string Email { get; internal set; }
        public static string PictureURL { get; internal set; }
        public static string FullName { get; internal set; }

        public static ServicePlatform Platform
        {
            get { return m_connector.Platform; }
        }

        /// <summary>
        /// True only after a successful connection whose config asked for game services.
        /// </summary>
        internal static bool GameServicesAvailable
        {
            get { return m_requestGameServices && Connected; }
        }

        public static void ConnectToPlatform(PlatformConnectorConfig config, System.Action<bool, string> statusAction)
        {
            m_connector.ConnectToPlatform(config, (success, id) =>
            {
                if (success)
                {
                    Connected = true;
                    Id = id;
                    // On failure none of these values change, so a previous successful connection
                    // stays recorded.
                    m_requestGameServices = config.GameServices;
                }
                statusAction?.Invoke(success, id);
            });
        }

        public static void DisconnectFromPlatform()
        {
            m_connector.DisconnectFromPlatform();
            // Cleared as soon as the request is sent, without waiting for any reply.
            Connected = false;
            Id = null;
        }

        public static void GetAuthToken(System.Action<bool, string> statusAction)
        {
            // Passed straight through, so the result does not update any state kept here.
            m_connector.GetAuthToken(statusAction);
        }
    }
}
