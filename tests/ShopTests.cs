/*
 * Drives the shop screen through the player harness. Taps go through Run, frames advance through
 * PlayerLoop, and visibility is read with Find and Shown. Purchase tests turn on the store's test
 * payment switch and then wait in real time for the verification thread and the payment server.
 * The switch is always turned off again in a finally block, so later tests see a store that does
 * not pay. Private members of Payments and Transaction are reached by reflection. Shared static
 * state a test changes, such as a product's price or event handlers, is restored before the test
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using CyriVio.MultiplatformSDK;
using GamePlay;
using Newtonsoft.Json;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Runs frames with short real pauses, for work done on real threads (a purchase's
/// verification) or by the servers; false when the bound passed first.</summary>
static class RealTime
{
    /// <summary>
    /// Checks the condition before each frame, so a condition that is already true returns at once
    /// without running a frame. With seconds set to 15 and a condition that never holds, it returns
    /// false after a little over 15 seconds of wall time.
    /// </summary>
    public static bool Wait(Func<bool> condition, double seconds)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                return false;
            // The frame lets main-thread callbacks run, and the 5 ms sleep yields to the
            // verification thread and the server between polls.
            PlayerLoop.RunFrame();
            Thread.Sleep(5);
        }
        return true;
    }
}

public class ShopTests : PlayerTest
{
    const string Shop = "GUI/Panel Shop/";

    static string PriceText(string page, string pack, string text = "priceText")
    {
        // For page "Page 1" and pack "pocket_change" the path is "GUI/Panel Shop/Page
        // 1/pocket_change/priceAnchor/pricePrefab(Clone)/priceText".
        var t = Find(Shop + page + "/" + pack + "/priceAnchor/pricePrefab(Clone)/" + text);
        // An inactive text object yields null rather than its stale text, which lets the no-price
        // case assert Null.
        return t.activeInHierarchy ? t.GetComponent<Text>().text : null;
    }

    static string ShownPage()
    {
        // Joins every page currently shown, so a single exact name such as "Page 3" proves only
        // that page is visible; two shown pages would give "Page 1,Page 2".
        return string.Join(",", new[] { "Page 1", "Page 2", "Page 3" }.Where(p => Shown(Shop + p)));
    }

    /// <summary>The purchase verification thread of Payments is not running (a new purchase is
    /// then sent at once, not on the running thread's next pass five seconds on).</summary>
    static bool PaymentsIdle()
    {
        // Reads the private static thread field by name, so renaming that field makes GetField
        // return null and this line throw.
        var thread = (Thread)typeof(Payments).GetField("m_paymentsThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Both a missing thread object and a finished thread count as idle.
        return thread == null || !thread.IsAlive;
    }

    [Fact]
    public void ShopPagesWrapAndShowEachPackWithTheStorePrice()
    {
        // The shop opens on Page 1.
        Run("tap GUI/Panel Main Menu/buttonShop");
        Assert.Equal("Page 1", ShownPage());
        Assert.Equal("POCKET CHANGE", Find(Shop + "Page 1/pocket_change/label").GetComponent<Text>().text);
        // The expected price is the decimal formatted in the current culture plus the currency
        // code, so the assertion holds under whatever culture the runner uses.
        Assert.Equal(0.99m.ToString() + " USD", PriceText("Page 1", "pocket_change"));
        // Two Next taps from Page 1 land on Page 3. A third wraps to Page 1, and Previous from
        // Page 1 wraps back to Page 3.
        Run("tap " + Shop + "buttonNext");
        Run("tap " + Shop + "buttonNext");
        Assert.Equal("Page 3", ShownPage());
        Assert.Equal(10.99m.ToString() + " USD", PriceText("Page 3", "diamond_pack"));
        Run("tap " + Shop + "buttonNext");
        Assert.Equal("Page 1", ShownPage());
        Run("tap " + Shop + "buttonPrevious");
        Assert.Equal("Page 3", ShownPage());

        // A product the store has no price for: the page shows "no price" when shown again.
        GameProduct diamond = Payments.ProductsList["diamond_pack"];
        // Keeps the real price so the finally block can restore it, since the product object is
        // shared with later tests.
        string price = diamond.LocalPrice;
        try
        {
            diamond.LocalPrice = null;
            // Leaving Page 3 and returning makes it rebuild its price display from the now-null
            // LocalPrice.
            Run("tap " + Shop + "buttonNext");
            Run("tap " + Shop + "buttonPrevious");
            Assert.Null(PriceText("Page 3", "diamond_pack"));
            Assert.Equal("no price", PriceText("Page 3", "diamond_pack", "noPriceText"));
        }
        finally
        {
            diamond.LocalPrice = price;
        }

        // Back: the shop fades out, then hides.
        var shop = Find("GUI/Panel Shop");
        // Goes back through the GUI manager directly so that exactly one frame runs before the
        // mid-fade checks.
        GUIManager.instance.BackAction();
        PlayerLoop.RunFrame();
        Assert.True(shop.activeSelf);
        // After one frame the alpha is strictly between visible and hidden, which shows the fade
        // is in progress.
        Assert.InRange(shop.GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
        Run("wait 1");
        Assert.False(shop.activeSelf);
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndTheShopStaysUsable()
    {
        // Snapshots cash, the time-shift maximum and the server's check count so each can be
        // compared after the taps.
        int cash = PlayerResources.cash.value, maxTime = PlayerResources.timeShift.maxTimeInSec, checks = Player.Services.PaymentServer.Checks.Count;
        Run("tap GUI/Panel Main Menu/buttonShop");
        // Taps without enabling store payment, including a repeated tap on the same pack; none of
        // these may grant anything or reach the server.
        Run("tap " + Shop + "Page 1/gold_stack");
        Run("tap " + Shop + "Page 1/gold_stack");
        Run("tap " + Shop + "buttonNext");
        Run("tap " + Shop + "Page 2/big_delivery");
        Assert.Equal("Page 2", ShownPage());
        Assert.Equal(cash, PlayerResources.cash.value);
        Assert.Equal(maxTime, PlayerResources.timeShift.maxTimeInSec);
        Assert.False(ShopManager.any_pack_purchuased);
        Assert.False(ShopManager.all_rims_unlocked);
        // An unchanged count shows that no verification request was sent.
        Assert.Equal(checks, Player.Services.PaymentServer.Checks.Count);
    }

    [Fact]
    public void APaidPackIsVerifiedConsumedAndGrantedAndKeptAfterARestart()
    {
        int cash = PlayerResources.cash.value, maxTime = PlayerResources.timeShift.maxTimeInSec;
        Run("tap GUI/Panel Main Menu/buttonShop");
        Run("tap " + Shop + "buttonNext");
        // Makes the store report the next purchase as paid.
        GoogleIAB.SetPaysForTest(true);
        try
        {
            Run("tap " + Shop + "Page 2/big_delivery");
            // Cash changes only after the thread and the server have verified the purchase, so
            // this waits up to 15 real seconds.
            Assert.True(RealTime.Wait(() => PlayerResources.cash.value != cash, 15));
        }
        finally
        {
            GoogleIAB.SetPaysForTest(false);
        }
        // Lets the remaining main-thread grant steps run before the exact checks.
        Run("wait 1");
        // big_delivery adds 30000 cash and raises the time-shift maximum to at least 20. For
        // example, 10 becomes 20, while 25 stays 25.
        Assert.Equal(cash + 30000, PlayerResources.cash.value);
        Assert.Equal(Math.Max(20, maxTime), PlayerResources.timeShift.maxTimeInSec);
        // Takes the last check for the product, because earlier tests may have left checks for it
        // on the same server.
        var check = Player.Services.PaymentServer.Checks.Last(c => c.ProductId == "big_delivery");
        Assert.True(check.Verified);
        Assert.Equal("com.CyriVio.DriftZone2", check.GameId);
        // After Restart, the flags and the stored preference must come from saved data rather than
        // memory.
        Restart();
        Assert.True(ShopManager.any_pack_purchuased);
        Assert.True(ShopManager.all_rims_unlocked);
        Assert.True(FreestyleLevel.unlockedAll);
        // GetInt returns maxTime only if the key was never saved.
        Assert.Equal(Math.Max(20, maxTime), PlayerPrefs.GetInt("tsift_time", maxTime));
    }

    /// <summary>
    /// The first check fails with a server error and the purchase stays queued (the store even
    /// reports it twice); before the retry someone else redeems the same order, so the retry is
    /// rejected: the purchase is consumed and grants nothing.
    /// </summary>
    [Fact]
    public void TheQueueRetriesAfterAServerErrorAndARejectedPurchaseIsConsumedWithoutAGrant()
    {
        // Waits for any earlier verification thread to end, so this purchase is sent at once and
        // the one-second timing below holds.
        Assert.True(RealTime.Wait(PaymentsIdle, 10));
        int cash = PlayerResources.cash.value;
        GooglePurchase bought = null;
        var consumed = new List<string>();
        // Captures the store's purchase and every consumed product id through the manager's
        // events; both handlers are removed in finally.
        Action<GooglePurchase> onBought = p => bought = p, onConsumed = p => consumed.Add(p.productId);
        GoogleIABManager.purchaseSucceededEvent += onBought;
        GoogleIABManager.consumePurchaseSucceededEvent += onConsumed;
        Run("tap GUI/Panel Main Menu/buttonShop");
        // The server answers the next check with an error, which leaves the purchase queued for a
        // retry.
        Player.Services.PaymentServer.FailNextChecks(1);
        GoogleIAB.SetPaysForTest(true);
        try
        {
            Run("tap " + Shop + "Page 1/gold_stack");
            Assert.True(RealTime.Wait(() => bought != null, 5));
            // Raises the purchase event again with the same purchase, as a store reporting it
            // twice would.
            GoogleIABManager.purchaseSucceeded(bought);
            // Gives the failing first check time to happen before the order is redeemed elsewhere.
            Thread.Sleep(1000);
            // Builds a verification request for the same order under another player id, using the
            // store's original JSON as transaction data.
            string stolen = JsonConvert.SerializeObject(new { GameId = "com.CyriVio.DriftZone2", PlayerId = "7", OrderId = bought.orderId,
                Product = new { ProductId = bought.productId, PlatformId = bought.productId }, TransactionData = bought.originalJson });
            using (var http = new HttpClient())
            using (var answer = http.Send(new HttpRequestMessage(HttpMethod.Post, Player.Services.PaymentServerUrl + "api/verifypayment") { Content = new StringContent(stolen, Encoding.UTF8) }))
                Assert.Equal("0", new System.IO.StreamReader(answer.Content.ReadAsStream()).ReadToEnd());
            // The retry runs on the thread's next pass, so up to 12 seconds are allowed for the
            // rejected purchase to be consumed.
            Assert.True(RealTime.Wait(() => consumed.Contains("gold_stack"), 12));
        }
        finally
        {
            GoogleIAB.SetPaysForTest(false);
            GoogleIABManager.purchaseSucceededEvent -= onBought;
            GoogleIABManager.consumePurchaseSucceededEvent -= onConsumed;
        }
        Run("wait 1");
        Assert.Equal(cash, PlayerResources.cash.value);
        Assert.False(ShopManager.any_pack_purchuased);
        // Exactly two checks are recorded for the order: first verified, then rejected. The server
        // error adds no entry.
        Assert.Equal(new[] { true, false }, Player.Services.PaymentServer.Checks.Where(c => c.OrderId == bought.orderId).Select(c => c.Verified));
    }

    [Fact]
    public void PacksCombineAndTheStorePayloadCarriesProductAndPlayer()
    {
        // Gold is summed (500 + 700 = 1200), but time shift keeps the largest value (4, not 6),
        // and the rims flag is set because one part sets it.
        var pack = PurchaseEntity.Combine(new[] { PurchaseEntity.GoldPurchase(500), PurchaseEntity.TimeShiftPurchase(4), PurchaseEntity.GoldPurchase(700), PurchaseEntity.TimeShiftPurchase(2), PurchaseEntity.AllRimsPurchase() });
        Assert.Equal(1200, pack.gold);
        Assert.Equal(4, pack.timeShift);
        Assert.True(pack.unlockAllRimes);

        var product = new GameProduct(new InAppProductData { Name = "gold_stack", GoogleProductID = "gold_stack" });
        var config = new PaymentsConfig { GameId = "game", ProductsList = new Dictionary<string, GameProduct> { { "gold_stack", product } } };
        // The payload is the product id, a fixed middle field and the player id, joined by pipes.
        string payload = (string)typeof(Transaction).GetMethod("GetPayloadForGooglePurchase", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { product, "42" });
        Assert.Equal("gold_stack|deprecated|42", payload);
        MethodInfo parse = typeof(Transaction).GetMethod("FromGooglePurchase", BindingFlags.NonPublic | BindingFlags.Static);
        var purchase = new GooglePurchase { orderId = "GPA.1", productId = "gold_stack", developerPayload = payload, originalJson = "{}", signature = "sig" };
        // Parsing takes the player id "42" from the third field and looks the product up in the
        // config by id, so the same instance comes back.
        var transaction = (Transaction)parse.Invoke(null, new object[] { purchase, config });
        Assert.Equal(new[] { "game", "42", "GPA.1", "android", "{}", "sig" }, new[] { transaction.GameId, transaction.PlayerId, transaction.OrderId, transaction.Platform, transaction.TransactionData, transaction.Signature });
        Assert.Same(product, transaction.Product);
        Assert.False(transaction.Verified);
        // Payloads with two fields or with four fields both give null, so exactly three
        // pipe-separated fields are required.
        foreach (string bad in new[] { "gold_stack|42", "gold_stack|deprecated|4|2" })
        {
            purchase.developerPayload = bad;
            Assert.Null(parse.Invoke(null, new object[] { purchase, config }));
        }
    }

    /// <summary>A server list entry with a scheme but no port takes the scheme's port.</summary>
    [Fact]
    public void ServerEntriesWithoutAPortTakeTheSchemesPort()
    {
        // https takes port 443 and ws takes 80, an explicit port is kept, and a trailing slash is
        // dropped.
        Assert.Equal("https://pay.example.com:443", ServerRequests.HostInfo.FromString("https://pay.example.com/").HostAndPort);
        Assert.Equal("ws://chat.example.com:80", ServerRequests.HostInfo.FromString("ws://chat.example.com").HostAndPort);
        Assert.Equal("http://127.0.0.1:8080", ServerRequests.HostInfo.FromString("http://127.0.0.1:8080/").HostAndPort);
    }
}
