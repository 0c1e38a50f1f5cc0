/*
 * Adapts the Google in-app billing plugin to the Payments platform interface. A single lazily
 * created instance subscribes to the plugin's static events, and its methods start asynchronous
 * billing calls whose results come back through those events to the matching static Payments
 * callbacks. Initialize must run first, because RequestProductsData, BuyItem and the inventory
 * handler all read the stored config for store ids, the player id and the product list. Purchases
 * returned by an inventory query are reported the same way as new purchases.
 */
using System.Collections.Generic;
using System.Linq;
using Prime31;

namespace CyriVio.MultiplatformSDK
{
    public class AndroidPayments : Payments.IPlatformPayments
    {
        /// <summary>
        /// Created on first access to Instance; the private constructor keeps every event
        /// subscription on this one object.
        /// </summary>
        static AndroidPayments m_instance = null;
        Payments.IPaymentsConfig m_config;

        AndroidPayments()
        {
            // Handlers are attached in the constructor, which runs before Initialize can call
            // init, so the billing-supported result of init already has a subscriber.
            GoogleIABManager.billingSupportedEvent += OnBillingSupported;
            GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
            GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
            GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
            GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceded;
            GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
        }

        public static AndroidPayments Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new AndroidPayments();
                }
                return m_instance;
            }
        }

        public void Initialize(Payments.IPaymentsConfig config)
        {
            m_config = config;
            GoogleIAB.enableLogging(DalviVanLog.ShowDebug);
            GoogleIAB.init(config.AndroidPublicKey);
        }

        public void RequestProductsData()
        {
            // Several game products may share one store id, and Distinct sends each id once; for
            // example, three products over two ids query two skus.
            var productIDs = m_config.ProductsList.Select(p => p.Value.PlatformId).Distinct();
            GoogleIAB.queryInventory(productIDs.ToArray());
        }

        public bool BuyItem(GameProduct product)
        {
            // Always returns true because the outcome arrives later through OnPurchaseSucceded or
            // OnPurchaseFailed. The payload is built from the product and the configured player
            // id.
            GoogleIAB.purchaseProduct(product.PlatformId, Transaction.GetPayloadForGooglePurchase(product, m_config.PlayerId));
            return true;
        }

        public void ConsumeTransaction(Transaction transaction)
        {
            // Consumes by store product id; the result comes back through the consume events.
            GoogleIAB.consumeProduct(transaction.Product.PlatformId);
        }

        ~AndroidPayments()
        {
            GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
            GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
            GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
            GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
            GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceded;
            GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
        }

        void OnBillingSupported()
        {
            Payments.OnBillingInitialized(true);
        }

        void OnBillingNotSupported(string error)
        {
            DalviVanLog.Log("billingNotSupportedEvent: " + error);
            Payments.OnBillingInitialized(false);
        }

        void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            // Purchases the store still reports are passed on as succeeded transactions, so
            // callers handle them like new ones.
            foreach (var purchase in purchases)
            {
                Payments.OnPurchaseSucceeded(Transaction.FromGooglePurchase(purchase, m_config));
            }
            foreach (var sku in skus)
            {
                // Every game product whose store id matches gets the price, so products sharing an
                // id also share its price.
                foreach (GameProduct product in m_config.ProductsList.Values)
                {
                    if (sku.productId == product.PlatformId)
                    {
                        // Store prices come in micros: 1990000 micros divided by 1,000,000 gives
                        // 1.99 in the sku's currency code.
                        product.SetPrice(sku.priceCurrencyCode, (decimal)sku.priceAmountMicros / 1000000);
                    }
                }
            }
            Payments.OnProductsDataReceived(true);
        }

        void OnQueryInventoryFailed(string error)
        {
            DalviVanLog.Log("queryInventoryFailedEvent: " + error);
            Payments.OnProductsDataReceived(false);
        }

        void OnPurchaseSucceded(GooglePurchase purchase)
        {
            Payments.OnPurchaseSucceeded(Transaction.FromGooglePurchase(purchase, m_config));
        }

        void OnPurchaseFailed(string error, int response)
        {
            DalviVanLog.Log($"purchaseFailedEvent: {error}, response: {response}");
            Payments.OnPurchaseFailed();
        }

        void OnConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            DalviVanLog.Log("consumePurchaseSucceededEvent: " + purchase);
            Payments.OnPurchaseConsumed(purchase.productId);
        }

        /// <summary>
        /// The failure is only logged, and Payments is not told.
        /// </summary>
        void OnConsumePurchaseFailed(string error)
        {
            DalviVanLog.Log("consumePurchaseFailedEvent: " + error);
        }
    }
}
