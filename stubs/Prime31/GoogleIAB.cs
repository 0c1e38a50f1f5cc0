// Stand-in for the Prime31 Google In-App Billing plug-in (Prime31.GoogleIAB): a store that answers
// from the price list its starter gives it. It never takes a payment: every purchase fails unless
// a test's own call (SetPaysForTest, visible to the tests assembly only) makes it pay.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Prime31
{
    /// <summary>
    /// publicKey is ignored here and billingSupportedEvent is always queued. The plug-in sets up
    /// billing with the Play Store, and that can also end in billingNotSupportedEvent.
    /// </summary>
    public static class GoogleIAB
    {
        static readonly object s_lock = new object();
        static readonly Dictionary<string, decimal> s_prices = new Dictionary<string, decimal>();
        static readonly Dictionary<string, GooglePurchase> s_owned = new Dictionary<string, GooglePurchase>();
        static string s_currency = "USD";
        static bool s_pays;
        static bool s_logging;
        static int s_orders;

        /// <summary>
        /// The starter's price list: store id to price in the given currency.
        /// </summary>
        public static void SetPriceList(string currencyCode, IDictionary<string, decimal> prices)
        {
            lock (s_lock)
            {
                s_currency = currencyCode;
                s_prices.Clear();
                foreach (var p in prices)
                    s_prices[p.Key] = p.Value;
            }
        }

        /// <summary>
        /// Tests only: whether purchases are paid from now on.
        /// </summary>
        internal static void SetPaysForTest(bool pays)
        {
            s_pays = pays;
        }

        public static void enableLogging(bool shouldEnable)
        {
            s_logging = shouldEnable;
        }

        public static void init(string publicKey)
        {
            GoogleIABManager.billingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            var purchases = new List<GooglePurchase>();
            var infos = new List<GoogleSkuInfo>();
            lock (s_lock)
            {
                purchases.AddRange(s_owned.Values);
                foreach (string sku in skus)
                {
                    decimal price;
                    if (sku != null && s_prices.TryGetValue(sku, out price))
                        infos.Add(new GoogleSkuInfo { productId = sku, title = sku, priceCurrencyCode = s_currency, priceAmountMicros = (long)(price * 1000000m), price = price + " " + s_currency });
                }
            }
            GoogleIABManager.queryInventorySucceeded(purchases, infos);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            GooglePurchase purchase = null;
            string error = "Purchase not paid";
            int response = 1;
            lock (s_lock)
            {
                if (!s_prices.ContainsKey(sku))
                {
                    error = "Item unavailable: " + sku;
                    response = 4;
                }
                else if (s_owned.ContainsKey(sku))
                {
                    error = "Item already owned: " + sku;
                    response = 7;
                }
                else if (s_pays)
                {
                    int order = ++s_orders;
                    purchase = new GooglePurchase { packageName = "stand-in", orderId = "GPA.STANDIN-" + order, productId = sku, developerPayload = developerPayload, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = Guid.NewGuid().ToString("N"), type = "inapp" };
                    purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
                    // This signature is only a Base64 SHA-256 of originalJson, so it will not pass
                    // a check against the app's public key. Google Play returns an RSA signature
                    // instead.
                    purchase.signature = Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(purchase.originalJson)));
                    s_owned[sku] = purchase;
                }
            }
            if (s_logging)
                UnityEngine.Debug.Log("GoogleIAB stand-in purchase " + sku + ": " + (purchase != null ? "paid" : error));
            if (purchase != null)
                GoogleIABManager.purchaseSucceeded(purchase);
            else
                GoogleIABManager.purchaseFailed(error, response);
        }

        /// <summary>
        /// May be called from any thread; the result event comes on the main thread.
        /// </summary>
        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase;
            lock (s_lock)
            {
                if (s_owned.TryGetValue(sku, out purchase))
                    s_owned.Remove(sku);
            }
            if (purchase != null)
                GoogleIABManager.consumePurchaseSucceeded(purchase);
            else
                GoogleIABManager.consumePurchaseFailed("Item not owned: " + sku);
        }
    }
}
