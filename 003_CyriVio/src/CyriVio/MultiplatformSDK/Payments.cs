/*
 * Drives in-app purchases: Initialize steps a status machine through billing setup and product
 * loading, and the platform layer reports back through the internal On... callbacks. Successful
 * purchases are queued by store id, posted from a background thread to a verification server, then
 * consumed through the platform; only after OnPurchaseConsumed does a verified purchase raise
 * ProductPurchased with the game's product id. The queue, status and config are static and shared
 * between the calling thread and the worker thread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using Newtonsoft.Json;

namespace CyriVio.MultiplatformSDK
{
    	
    public static partial class Payments
    {
        public interface IPaymentsConfig
        {
            string GameId { get; }

            string PlayerId { get; }

            string MainServerUrl { get; }

            string AndroidPublicKey { get; }

			Dictionary<string, GameProduct> ProductsList { get; }
        }

        internal interface IPlatformPayments
        {
            void Initialize(Payments.IPaymentsConfig config);

            void RequestProductsData();

            bool BuyItem(GameProduct product);

            void ConsumeTransaction(Transaction transaction);
        }

        public enum SentTransactionResult
        {
            Error,
            VerificationSucceeded,
            VerificationFailed
        }

        private enum Status
        {
            /// <summary>
            /// Initialize moves to InitializingBilling, a successful billing callback goes straight
            /// on to InitializingProducts, and only a successful products callback reaches
            /// ProductsInitialized; failures drop back to Uninitialized or BillingInitialized, so
            /// the next Initialize retries from that stage.
            /// </summary>
            Uninitialized,
            InitializingBilling,
            BillingInitialized,
            InitializingProducts,
            ProductsInitialized
        }

        public static event Action PaymentsInitialized;

        public static event Action PlatformFlowCompleted;

        public static event Action<string> ProductPurchased;

        private static Payments.IPlatformPayments m_platformPayments;

        private static Payments.IPaymentsConfig m_config;

        private static Status m_status;

        /// <summary>
        /// Keyed by GameProduct.PlatformId, so it holds at most one pending transaction per store
        /// product; entries leave it only through OnPurchaseConsumed.
        /// </summary>
        private static Dictionary<string, Transaction> m_transactionsNotConsumed;

        private static Thread m_paymentsThread;

        static Payments()
        {
            m_transactionsNotConsumed = new Dictionary<string, Transaction>();
            m_platformPayments = AndroidPayments.Instance;
        }

        private static bool Initialized
        {
            get
            {
                return m_status == Status.ProductsInitialized;
            }
        }

        public static Dictionary<string, GameProduct> ProductsList
        {
            get
            {
                // Throws NullReferenceException until Initialize has stored a config.
                return m_config.ProductsList;
            }
        }

        public static void Initialize(Payments.IPaymentsConfig config)
        {
            // Calling again after full initialization raises PaymentsInitialized again and
            // restarts the resend worker.
            if (Initialized)
            {
                EndInitialize();
                return;
            }

            // Only Uninitialized starts billing, and only BillingInitialized requests products;
            // while a callback is pending, the call does nothing.
            if (m_status == Status.Uninitialized)
            {
                m_config = config;
                m_status = Status.InitializingBilling;
                m_platformPayments.Initialize(config);
            }

            if (m_status == Status.BillingInitialized)
            {
                RequestProductsData();
            }
        }

        public static bool BuyItem(string gameProductID)
        {
            // Unless the platform reports back synchronously, this only starts initialization, and
            // the check below still returns false.
            if (!Initialized && m_config != null)
            {
                Initialize(m_config);
            }

            if (!Initialized)
                return false;
            
            DalviVanLog.Log("Is product available: " + gameProductID + " " + m_config.ProductsList.ContainsKey(gameProductID) + " " + IsProductAvailable(gameProductID));
            
            if (!IsProductAvailable(gameProductID))
                return false;

            var productToBuy = m_config.ProductsList[gameProductID];
            // A queued, unconsumed transaction for the same store id blocks a new purchase; the
            // resend worker is prompted instead so that transaction can be verified and consumed.
            if (m_transactionsNotConsumed.ContainsKey(productToBuy.PlatformId))
            {
                SendAllTransactions();
                return false;
            }

            return m_platformPayments.BuyItem(productToBuy);
        }

        private static void EndInitialize()
        {
            if (PaymentsInitialized != null)
                PaymentsInitialized();

            // Sends whatever was queued before initialization finished, because
            // OnPurchaseSucceeded sends only once Initialized.
            SendAllTransactions();
        }

        private static void RequestProductsData()
        {
            m_status = Status.InitializingProducts;
            m_platformPayments.RequestProductsData();
        }

        private static bool IsProductAvailable(string gameProductID)
        {
            return m_config.ProductsList.ContainsKey(gameProductID) && !string.IsNullOrEmpty(m_config.ProductsList[gameProductID].PlatformId);
        }

        private static void SendAllTransactions()
        {
            if (m_paymentsThread != null)
            {
                // A live worker picks up newly queued transactions on its next pass, so no second
                // thread is started.
                if (m_paymentsThread.IsAlive)
                {
                    return;
                }
                m_paymentsThread = null;
            }

            if (m_transactionsNotConsumed.Count > 0)
            {
                m_paymentsThread = new Thread(SendAllTransactionsOnThread);
                m_paymentsThread.Name = "Payments";
                m_paymentsThread.IsBackground = true;
                m_paymentsThread.Start();
            }
        }

        private static void SendAllTransactionsOnThread()
        {
            // The thread stays attached to the Java VM for the whole loop, as JNI requires for
            // calls made from threads Unity did not create.
            AndroidJNI.AttachCurrentThread();
            while (true)
            {
                // The loop ends only when the queue is empty, and entries leave only on
                // consumption, so a transaction that keeps failing to send keeps the worker
                // polling every 5 seconds.
                if (m_transactionsNotConsumed.Count == 0)
                {
                    DalviVanLog.Log("NO transactions");
                    break;
                }
                DalviVanLog.Log("Resend transactions: " + m_transactionsNotConsumed.Count);
                SendTransactionsOnThread();
                Thread.Sleep(5000);
            }
            AndroidJNI.DetachCurrentThread();
        }
        private static void SendTransactionsOnThread()
        {
            int tosterId = 0;
            // With server requests not yet set up, the pass sends nothing and the outer loop tries
            // again after its sleep.
            if (!ServerRequests.Initialized)
                return;

            // A snapshot of the keys lets consumption callbacks remove entries during the pass
            // without breaking the enumeration; TryGetValue skips keys already removed.
            List<string> sentKeys = new List<string>(m_transactionsNotConsumed.Keys);

            foreach (var key in sentKeys)
            {
                Transaction pending;
                if (!m_transactionsNotConsumed.TryGetValue(key, out pending))
                    continue;

                DalviVanLog.Log("Send Transaction: " + key);
                var result = SendTransaction(pending, tosterId);
                DalviVanLog.Log("Send Transaction end: " + key + result);

                if (result == SentTransactionResult.Error)
                {
                    // On an error the next key goes to the next server in turn: with 3 servers the
                    // index moves 0, 1, 2, 0, and the failed key stays queued for the next pass.
                    tosterId = (tosterId + 1) % ServerRequests.TosterServers.Count;
                }
                else if (m_transactionsNotConsumed.ContainsKey(key))
                {
                    var transaction = m_transactionsNotConsumed[key];
                    // A rejected payment is still consumed; Verified set to false only stops
                    // ProductPurchased from firing in OnPurchaseConsumed.
                    transaction.Verified = result == SentTransactionResult.VerificationSucceeded;

                    m_platformPayments.ConsumeTransaction(transaction);
                }
            }
        }

        private static SentTransactionResult SendTransaction(Transaction transaction, int tosterId)
        {

            string url = ServerRequests.TosterServers[tosterId].HostAndPort + "/api/verifypayment";

            string json = JsonConvert.SerializeObject(transaction, Formatting.Indented);

            DalviVanLog.Log("json: " + json);
            string responseStr = string.Empty;
            bool success = ServerRequests.HttpSyncRequest(url, string.Empty, json, out responseStr, "POST");

            if (!success)
                return SentTransactionResult.Error;

            if (responseStr.Length <= 0)
                return SentTransactionResult.Error;

            // Only the reply's first character matters: "0…" means success and "1…" failure, while
            // a failed request, an empty reply or any other first character counts as Error and is
            // retried.
            switch (responseStr[0])
            {
                case '0':
                    return SentTransactionResult.VerificationSucceeded;

                case '1':
                    return SentTransactionResult.VerificationFailed;
            }

            return SentTransactionResult.Error;
        }

        private static void AddNotConsumedTransaction(Transaction transaction)
        {
            lock (m_transactionsNotConsumed)
            {
                // A transaction for the same platform id replaces the one already
                // queued.
                m_transactionsNotConsumed[transaction.Product.PlatformId] = transaction;
            }
        }

        private static void RemoveNotConsumedTransaction(string platformProductId)
        {
            lock (m_transactionsNotConsumed)
            {
                m_transactionsNotConsumed.Remove(platformProductId);
            }
        }

        internal static void OnBillingInitialized(bool success)
        {
            if (!success)
            {
                // A failed billing setup returns to the start, so the next Initialize or BuyItem
                // begins it again.
                m_status = Status.Uninitialized;
                return;
            }

            RequestProductsData();
        }

        internal static void OnProductsDataReceived(bool success)
        {
            if (!success)
            {
                // Drops back one stage, so the next Initialize requests products again without
                // redoing billing.
                m_status = Status.BillingInitialized;
                DalviVanLog.Log("Products recive failed");
                return;
            }
            DalviVanLog.Log("Products recived");
            m_status = Status.ProductsInitialized;

            EndInitialize();
        }

        internal static void OnPurchaseSucceeded(Transaction transaction)
        {
            // A null transaction is not queued, yet PlatformFlowCompleted still fires; before full
            // initialization the send waits for EndInitialize.
            if (transaction != null)
            {
                AddNotConsumedTransaction(transaction);

                if (Initialized)
                    SendAllTransactions();
            }
            DalviVanLog.Log("Purchuase success");
            if (PlatformFlowCompleted != null)
                PlatformFlowCompleted();
        }

        internal static void OnPurchaseFailed()
        {
            if (PlatformFlowCompleted != null)
                PlatformFlowCompleted();
        }

        internal static void OnPurchaseConsumed(string platformProductId)
        {
            // Unknown ids are logged and ignored, so a second consumption report for the same id
            // raises no event.
            if (!m_transactionsNotConsumed.ContainsKey(platformProductId))
            {
                DalviVanLog.Log("Can't process {0} successful purchase", platformProductId);
                return;
            }

            var transaction = m_transactionsNotConsumed[platformProductId];

            // Removal happens whether or not the transaction was verified, which frees the product
            // for a new BuyItem.
            RemoveNotConsumedTransaction(platformProductId);

            if (ProductPurchased != null && transaction.Verified)
                ProductPurchased(transaction.Product.ProductId);
        }
    }
}
