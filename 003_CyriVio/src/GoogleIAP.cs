using System;
using System.Collections.Generic;
using UnityEngine;
using CyriVio.MultiplatformSDK;
using Prime31;

/// <summary>
/// The game's front to CyriVio.MultiplatformSDK.Payments: registers the shop's keys as store
/// products, starts the payment servers' discovery, buys and reads the store's prices.
/// </summary>
public class GoogleIAP : SingletonBehaviour<GoogleIAP>
{
    /// <summary>
    /// Where tosters.txt is read from (ends with '/'); set to the payment server.
    /// </summary>
    public string mainServerUrl = string.Empty;
    public string gameId = "com.CyriVio.DriftZone2";
    public string androidPublicKey = string.Empty;
    public string buildVersion = "1";

    /// <summary>
    /// One for the program, as Payments keeps the first config it gets: a menu loaded again
    /// (after a race) finds the products with their prices.
    /// </summary>
    static PaymentsConfig m_config;

    /// <summary>
    /// Success handlers subscribed to Payments.ProductPurchased, by product key, while their
    /// purchase is under way. The handlers unsubscribe themselves on a purchase.
    /// </summary>
    static Dictionary<string, Action<string>> m_handlers = new Dictionary<string, Action<string>>();
    static string m_buying;

    /// <summary>
    /// The first call builds the products (the key is also the store id) and starts the servers'
    /// discovery; every call (re)starts Payments, which is safe to repeat.
    /// </summary>
    public void Init(string[] keys)
    {
        if (m_config == null)
        {
            var products = new Dictionary<string, GameProduct>();
            foreach (string key in keys)
            {
                products[key] = new GameProduct(new InAppProductData { Name = key, GoogleProductID = key, Price = string.Empty });
            }
            m_config = new PaymentsConfig { GameId = gameId, PlayerId = PlayerId, MainServerUrl = mainServerUrl, AndroidPublicKey = androidPublicKey, ProductsList = products };
            Payments.ProductPurchased += (id) => m_handlers.Clear();
            GoogleIABManager.purchaseFailedEvent += (error, response) => Forget(m_buying);
            // Runs after Payments' own handler: a purchase the server rejected is consumed
            // without ProductPurchased, so its handler is dropped here.
            GoogleIABManager.consumePurchaseSucceededEvent += (purchase) => Forget(purchase.productId);
            ServerRequests.Initialize(new ServerRequestsConfig { MainServerUrl = mainServerUrl, OwnerBehaviour = this, GameId = gameId, Platform = "android", BuildVersion = buildVersion });
        }
        Payments.Initialize(m_config);
    }

    /// <summary>
    /// onSuccess gets the product id once the payment server verified the purchase and the store
    /// consumed it; a purchase the store refuses or the server rejects drops it.
    /// </summary>
    public void BuyItem(string key, Action<string> onSuccess)
    {
        if (m_config == null)
            return;
        m_config.PlayerId = PlayerId;
        m_buying = null;
        if (!m_handlers.ContainsKey(key))
        {
            m_handlers[key] = onSuccess;
            Payments.ProductPurchased += onSuccess;
            m_buying = key;
        }
        if (!Payments.BuyItem(key))
            Forget(m_buying);
    }

    static void Forget(string key)
    {
        Action<string> handler;
        if (key != null && m_handlers.TryGetValue(key, out handler))
        {
            Payments.ProductPurchased -= handler;
            m_handlers.Remove(key);
        }
        if (key == m_buying)
            m_buying = null;
    }

    /// <summary>
    /// The store's local price with its currency, or empty while the store has none.
    /// </summary>
    public string GetPrice(string key)
    {
        GameProduct product;
        if (m_config == null || !m_config.ProductsList.TryGetValue(key, out product) || string.IsNullOrEmpty(product.LocalPrice))
            return string.Empty;
        return product.LocalPrice + " " + product.CurrencyCode;
    }

    static string PlayerId
    {
        get { return FacebookSocialUtil.playerId.ToString(); }
    }
}
