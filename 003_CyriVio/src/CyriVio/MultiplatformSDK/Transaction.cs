/*
 * Holds one store purchase in the shape posted for server verification, built from a Google
 * purchase by splitting its developer payload; GetPayloadForGooglePurchase writes the payload that
 * FromGooglePurchase later parses.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;
using Prime31;

namespace CyriVio.MultiplatformSDK
{
    public class Transaction
    {
        private Transaction(string productId, Payments.IPaymentsConfig config)
        {
            this.Verified = false;
            this.GameId = config.GameId;
            // The Dictionary indexer throws KeyNotFoundException if the payload names a product
            // that is not in the config.
            this.Product = config.ProductsList[productId];
        }

        public string GameId { get; private set; }

        public string PlayerId { get; private set; }

        public GameProduct Product { get; private set; }


        public string Platform { get; private set; }

        public string OrderId { get; private set; }


        public string TransactionData { get; private set; }


        /// <summary>
        /// The only publicly settable property; Payments sets it from the server verdict before
        /// consuming.
        /// </summary>
        public bool Verified { get; set; }


        public string Signature { get; private set; }

        /// <summary>
        /// Extracts all relevant information from the GooglePurchase object into a new Transaction object
        /// </summary>
        internal static Transaction FromGooglePurchase(GooglePurchase purchase, Payments.IPaymentsConfig config)
        {
            var payloadData = purchase.developerPayload.Split(new[] { '|' });
            // The payload "gems|deprecated|p7" splits into 3 fields, giving product "gems" and
            // player "p7"; a player id containing '|' yields more fields, so the purchase is
            // rejected with null.
            if (payloadData.Length != (int)PayloadFields.Count)
            {
                DalviVanLog.Log("Google purchase {0} doesn't contain proper payload data", purchase);
                return null;
            }
            
            return new Transaction(payloadData[(int)PayloadFields.ProductId], config)
            {
                OrderId = purchase.orderId,
                Signature = purchase.signature,
                TransactionData = purchase.originalJson,
                PlayerId = payloadData[(int)PayloadFields.PlayerId], 
                Platform = "android"
            };
        }

        internal static string GetPayloadForGooglePurchase(GameProduct product, string playerId)
        {
            return product.ProductId + "|" + "deprecated" + "|" + playerId;
        }

        private enum PayloadFields
        {
            ProductId = 0,
            ProductTag,
            PlayerId,
            /// <summary>
            /// Count equals the number of fields, 3, and serves as the expected split length.
            /// </summary>
            Count
        }
    }
}
