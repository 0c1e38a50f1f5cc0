/*
 * Guards a single LocalNotificationsProxy, created on the first Initialize call with the Android
 * communicator and this SDK's logger and configured at once; Proxy only logs when read before
 * that, returning null.
 */
namespace CyriVio.MultiplatformSDK
{
    public static class LocalNotifications
    {
        private static LocalNotificationsProxy m_proxy;

        public static LocalNotificationsProxy Proxy
        {
            get
            {
                if (m_proxy == null)
                {
                    DalviVanLog.Log("Attempting to call uninitialized module LocalNotifications");
                }
                return m_proxy;
            }
        }

        public static void Initialize(LocalNotificationsProxy.ILocalNotificationsConfig config)
        {
            // Repeat calls are ignored, so a later config never replaces the first one.
            if (m_proxy != null)
            {
                DalviVanLog.Log("Notifications module already initialized");
                return;
            }

            m_proxy = new LocalNotificationsProxy(AndroidSDKCommunicator.Instance, DalviVanLog.Log);
            m_proxy.Initialize(config);
        }
    }
}
