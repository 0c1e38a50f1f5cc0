using System;
using Supersonic;
using UnityEngine;

/// <summary>
/// The game's front to the ad network: rewarded videos, interstitials and the offer wall, and the
/// credits they brought in this session. An interstitial is loaded at start and after each show.
/// </summary>
public class AdsManager : SingletonBehaviour<AdsManager>
{
    public int OfferWallCredits { get; private set; }
    public int VideCredits { get; private set; }

    void Start()
    {
        LoadInterstitial();
    }

    public bool IsInterstitialAvailable()
    {
        return SupersonicAgent.isInterstitialReady();
    }

    public bool IsRewardVideoAvailable()
    {
        return SupersonicAgent.isRewardedVideoAvailable();
    }

    public void LoadInterstitial()
    {
        SupersonicAgent.loadInterstitial();
    }

    public void ShowInterstitial(Action<bool> callback = null)
    {
        SupersonicAgent.showInterstitial(success =>
        {
            LoadInterstitial();
            if (callback != null)
                callback(success);
        });
    }

    /// <summary>
    /// callback(watched, credits); without an advert, (false, 0).
    /// </summary>
    public void ShowRewardVideo(Action<bool, int> callback = null)
    {
        SupersonicAgent.showRewardedVideo((success, credits) =>
        {
            if (success)
                VideCredits += credits;
            if (callback != null)
                callback(success, credits);
        });
    }

    /// <summary>
    /// callback(credited, credits earned on the wall).
    /// </summary>
    public void ShowOfferWall(Action<bool, int> callback = null)
    {
        SupersonicAgent.showOfferwall((success, credits) =>
        {
            if (success)
                OfferWallCredits += credits;
            if (callback != null)
                callback(success, credits);
        });
    }
}
