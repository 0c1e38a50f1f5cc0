/*
 * A debug options object reached through one shared instance. Its properties hold leaderboard
 * query parameters, and its categorized methods grant cash, fetch leaderboards, log in to
 * Facebook, look up store prices, drive ads and touch the asset bundle manager. Each fetch passes
 * the current offset, count, country, level, track and friends values to the leaderboard manager
 * and logs the reply through OnLeaderboardFetched. Nested attributes carry range, increment, sort
 * and display metadata, and PropertyChanged tells listeners to re-read a value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class SROptions
{
    /// <summary>
    /// Raised only through OnPropertyChanged; listeners receive this object and the property name.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    private int count = 10;
    private int offset;
    private string country = "USA";
    /// <summary>
    /// Query defaults: first ten entries from offset zero, country "USA", level Fuji, track 1.
    /// </summary>
    private GamePlay.Level.LevelType level = GamePlay.Level.LevelType.Fuji;
    private int track = 1;
    private string friends;
    private static Action<bool,string> atx;

    [Category("Cash")]
    public void AdCash()
    {
        // Adds 100000 to the player's cash on each call.
        GamePlay.PlayerResources.cash.ModifyValue(100000);
    }

    /// <summary>
    /// The range is metadata only; the setter stores any value without clamping.
    /// </summary>
    [NumberRange(0, 100)]
    [Category("Leaderboard")]
    public int Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }

    [Category("Leaderboard")]
    [NumberRange(0, 100)]
    public int Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
        }
    }

    [Category("Leaderboard")]
    public string Country
    {
        get
        {
            return country;
        }
        set
        {
            country = value;
        }
    }

    [Category("Leaderboard")]
    public GamePlay.Level.LevelType Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    [NumberRange(1, 10)]
    [Category("Leaderboard")]
    public int Track
    {
        get
        {
            return track;
        }
        set
        {
            track = value;
        }
    }

    [Category("Leaderboard")]
    public string Friends
    {
        get
        {
            return friends;
        }
        set
        {
            friends = value;
        }
    }

    [Category("Leaderboard")]
    public void FetchGlobalLeaderboard()
    {
        LeaderboardManager.instance.FetchGlobalLeaderboard(offset, count, OnLeaderboardFetched);
    }

    [Category("Leaderboard")]
    public void FetchLocalLeaderboard()
    {
        LeaderboardManager.instance.FetchLocalLeaderboard(offset, count, country, OnLeaderboardFetched);
    }

    [Category("Leaderboard")]
    public void FetchGlobalLeaderboardForLevel()
    {
        // The level enum is sent as its integer value, so reordering the enum changes which level
        // is queried.
        LeaderboardManager.instance.FetchGlobalLeaderboardForLevel(offset, count, (int)level, track,OnLeaderboardFetched);
    }

    [Category("Leaderboard")]
    public void FetchLocalLeaderboardForLevel()
    {
        LeaderboardManager.instance.FetchLocalLeaderboardForLevel(offset, count, (int)level, track, country,OnLeaderboardFetched);
    }

    [Category("Leaderboard")]
    public void FetchFriendsLeaderboard()
    {
        LeaderboardManager.instance.FetchFriendsLeaderboard(offset, count, friends,OnLeaderboardFetched);
    }

    [Category("Leaderboard")]
    public void FetchFriendsLeaderboardForLevel()
    {
        LeaderboardManager.instance.FetchFriendsLeaderboardForLevel(offset, count, (int)level, track, friends,OnLeaderboardFetched);
    }

    [Category("Facebook")]
    public void LoginToFacebook()
    {
        // The config carries only the Facebook app id from the project settings.
        CyriVio.MultiplatformSDK.PlatformConnector.PlatformConnectorConfig config =
            new CyriVio.MultiplatformSDK.PlatformConnector.PlatformConnectorConfig();
        config.FacebookAppId = Facebook.Unity.FacebookSettings.AppId;
        CyriVio.MultiplatformSDK.FacebookPlatform.Instance.ConnectToPlatform(config,
            delegate(bool success, string id) {
                Debug.Log(id);
            });
    }

	[Category("Facebook")]
	public void GetGooglePrices()
	{

		CyriVio.MultiplatformSDK.DalviVanLog.ShowDebug = true;
		// Products are keyed by Name, which here equals the Google product id; a repeated name
		// would overwrite the earlier entry.
		Dictionary<string,CyriVio.MultiplatformSDK.GameProduct> products = new Dictionary<string, CyriVio.MultiplatformSDK.GameProduct> ();
		InAppProductData idata = new InAppProductData();
		idata.Name = "coin_pack_1";
		idata.GoogleProductID = "coin_pack_1";
		idata.Price = "0";
		products[idata.Name] = new CyriVio.MultiplatformSDK.GameProduct(idata);
		idata = new InAppProductData();
		idata.Name = "diamond_pack_1";
		idata.GoogleProductID = "diamond_pack_1";
		idata.Price = "0";
		products[idata.Name] = new CyriVio.MultiplatformSDK.GameProduct(idata);

		PaymentsConfig config =
			new PaymentsConfig();
		config.AndroidPublicKey=
		"YOUR_ANDROID_PUBLIC_KEY";

		config.ProductsList = products;
		config.GameId = "com.CyriVio.DriftZone2";
        CyriVio.MultiplatformSDK.DalviVanLog.ShowDebug = true;
        // Subscribing before Initialize keeps the completion event from being missed.
        CyriVio.MultiplatformSDK.Payments.PaymentsInitialized += OnPaymentsInitialized;
        CyriVio.MultiplatformSDK.Payments.Initialize(config);
    }

    private void OnPaymentsInitialized()
    {
        // The handler removes itself after the first initialization event.
        CyriVio.MultiplatformSDK.Payments.PaymentsInitialized -= OnPaymentsInitialized;
        Dictionary<string, CyriVio.MultiplatformSDK.GameProduct> dict = CyriVio.MultiplatformSDK.Payments.ProductsList;
        foreach(KeyValuePair<string, CyriVio.MultiplatformSDK.GameProduct> kvp in dict)
        {
            // Logs one line per product with key, prices, platform id and product id.
            Debug.Log( kvp.Key +  " " + kvp.Value.Price + " " + kvp.Value.LocalPrice + " " + kvp.Value.PlatformId + " " + kvp.Value.ProductId );
        }
    }
    
    [Category("Ads")]
    public void LoadInterstitial()
    {
        AdsManager.instance.LoadInterstitial();
    }
    
    [Category("Ads")]
    public void PlayInterstitial()
    {
        AdsManager.instance.ShowInterstitial();
    }

	[Category("Ads")]
	public void PlayV4VC()
	{
		AdsManager.instance.ShowRewardVideo();
	}

	[Category("Ads")]
	public void ShowOfferWall()
	{
		AdsManager.instance.ShowOfferWall();
	}

    [Category("Ads")]
    public int OfferWallCredits
	{
		get{
			return AdsManager.instance.OfferWallCredits;
		}
		// The assigned value is ignored; setting only raises PropertyChanged so the panel re-reads
		// the count from AdsManager.
		set{OnPropertyChanged("OfferWallCredits");}
	}

    [Category("Ads")]
	public int VideoCredits
	{
		// Reads the ads manager's VideCredits value.
		get{ return AdsManager.instance.VideCredits;}
		set{OnPropertyChanged("VideoCredits");}
	}

    void OnLeaderboardFetched(LeaderboardData leaderboard)
    {
        string text = string.Empty;
        // Builds a 1-based ranking, e.g. the first user prints as "1 - Name Score" followed by a
        // newline.
        for (int i = 0; i < leaderboard.Count;i++) {
            BoardUser user = leaderboard[i];
            text += (i + 1).ToString() + " - " + user.Name + " " + user.Score + '\n';
        }
        Debug.Log(text);
    }

    [Category("Asset bundle")]
    public void DownloadAssetBundles()
    {
        GameObject go = IndependetSingletonBehaviour<CarAssetBundleManager>.instance.gameObject;
        Debug.Log(go.name);


    }

    /// <summary>
    /// Bounds are stored as doubles so the attribute can describe both integer and fractional
    /// properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;

        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            this.Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// One instance is created eagerly with the class and shared through Current.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get
        {
            return _current;
        }
    }

    public void OnPropertyChanged(string propertyName)
    {
        // With no subscribers, the call does nothing.
        if (PropertyChanged != null) {
            PropertyChanged(this, propertyName);
        }
    }
}

/// <summary>
/// Signature for PropertyChanged: the sender and the name of the changed property.
/// </summary>
public delegate void SROptionsPropertyChanged(System.Object sender, string propertyName);
