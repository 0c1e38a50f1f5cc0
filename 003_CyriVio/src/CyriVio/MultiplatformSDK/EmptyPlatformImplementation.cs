/*
 * Implements every platform interface without any native backend. Requests that take a callback
 * answer it at once with a fixed result: the first alert button, a null token, a failed connection
 * or a successful billing step. Every other call does nothing, apart from BuyItem, which declines.
 * A single instance is created lazily through Instance.
 */
using System;

namespace CyriVio.MultiplatformSDK
{
    public class EmptyPlatformImplementation : NativeAlert.IPlatformNativeAlert, Payments.IPlatformPayments, PlatformAchievements.IPlatformAchievements,
        PlatformConnector.IPlatformConnector, PlatformLeaderboard.IPlatformLeaderboard,
            RemoteNotifications.IPlatformRemoteNotifications, LocalNotificationsProxy.IPlatformLocalNotifications
    {
        private EmptyPlatformImplementation() { }

        private static EmptyPlatformImplementation m_instance = null;

        void LocalNotificationsProxy.IPlatformLocalNotifications.Initialize(LocalNotificationsProxy.ILocalNotificationsConfig config)
        {
            return;
        }

        void RemoteNotifications.IPlatformRemoteNotifications.Initialize(RemoteNotifications.IRemoteNotificationsConfig config)
        {
            return;
        }

        internal static EmptyPlatformImplementation Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new EmptyPlatformImplementation();
                }
                return m_instance;
            }
        }

        public PlatformConnector.ServicePlatform Platform => PlatformConnector.ServicePlatform.None;

        public bool ShowAlert(string title, string message, string[] buttonTitles, Action<int> buttonPressedAction)
        {
            // The callback runs synchronously with button 0, before ShowAlert returns true.
            buttonPressedAction(0);
            return true;
        }

        public bool CanShowAlert()
        {
            // No alert is ever held open, so another one can always be shown.
            return true;
        }

        public void ScheduleNotification(string message, string id, long secondsInterval)
        {
        }

        public void CancelNotification(string id)
        { }

        public void GetNotificationToken(Action<NotificationToken> tokenReceived)
        {
            // Reports that there is no token instead of skipping the callback, so waiting code can
            // continue.
            tokenReceived(null);
        }

        public string GetStoredRawToken()
        {
            return null;
        }

        public void ConnectToPlatform(PlatformConnector.PlatformConnectorConfig config, Action<bool, string> statusAction)
        {
            // Connection always fails with a null id, so PlatformConnector's wrapper leaves
            // Connected unchanged.
            statusAction(false, null);
        }

        public void DisconnectFromPlatform()
        {
        }

        public void GetAuthToken(Action<bool, string> statusAction)
        {
            statusAction(false, null);
        }

        public void UnlockAchievement(string achiv) { }
        public void IncrementAchievement(string achiv, int incrementValue) { }
        public void SetAchievement(string achiv, int incrementValue) { }
        public void ShowAchievements() { }
        public void SetLeaderboardValue(string id, long value) { }
        public void ShowLeaderboard(string id) { }
        /// <summary>
        /// Billing is reported as available so payment setup proceeds. RequestProductsData reports
        /// success without setting any prices, and BuyItem returns false to decline every purchase.
        /// </summary>
        public void Initialize(Payments.IPaymentsConfig config) { Payments.OnBillingInitialized(true); }
        public void RequestProductsData() { Payments.OnProductsDataReceived(true); }
        public bool BuyItem(GameProduct product) { return false; }
        public void ConsumeTransaction(Transaction transaction) { }
    }
}
