// Stand-in for the Prime31 Google In-App Billing plug-in's event manager (Prime31.GoogleIABManager):
// like the plug-in's, it lives on a "prime[31]" object and raises the store's events on the main
// thread, from its Update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GoogleIABManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        /// <summary>
        /// billingNotSupportedEvent and queryInventoryFailedEvent are never raised in this stub,
        /// which has no raiser for them. The plug-in raises them when billing setup or an inventory
        /// query fails.
        /// </summary>
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        static readonly ConcurrentQueue<Action> s_events = new ConcurrentQueue<Action>();
        static GoogleIABManager s_instance;
        static readonly object s_lock = new object();

        /// <summary>
        /// Queues an event for the next Update, creating the manager object when needed.
        /// </summary>
        static void Raise(Action raise)
        {
            s_events.Enqueue(raise);
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject("prime[31]").AddComponent<GoogleIABManager>();
                    DontDestroyOnLoad(s_instance.gameObject);
                }
            }
        }

        void Update()
        {
            Action raise;
            while (s_events.TryDequeue(out raise))
                raise();
        }

        internal static void billingSupported() { Raise(() => billingSupportedEvent?.Invoke()); }
        internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { Raise(() => queryInventorySucceededEvent?.Invoke(purchases, skus)); }
        internal static void purchaseSucceeded(GooglePurchase purchase) { Raise(() => purchaseSucceededEvent?.Invoke(purchase)); }
        internal static void purchaseFailed(string error, int response) { Raise(() => purchaseFailedEvent?.Invoke(error, response)); }
        internal static void consumePurchaseSucceeded(GooglePurchase purchase) { Raise(() => consumePurchaseSucceededEvent?.Invoke(purchase)); }
        internal static void consumePurchaseFailed(string error) { Raise(() => consumePurchaseFailedEvent?.Invoke(error)); }
    }
}
