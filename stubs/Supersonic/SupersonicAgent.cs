// Stand-in for the Supersonic (ironSource) ad mediation SDK that the game's AdsManager fronts:
// an ad service that has an advert ready or not (its starter says which), "plays" a rewarded video
// or an interstitial at once and reports it watched with its credits, and reports the offer wall's
// credits that its starter gives it. It counts what it showed, so that a run can show it.
using System;

namespace Supersonic
{
    public static class SupersonicAgent
    {
        public static bool adsAvailable;
        public static int videoCredits;
        /// <summary>Credits earned on the offer wall and not yet reported.</summary>
        public static int offerwallCredits;
        public static int videosShown, interstitialsShown, offerwallsShown;
        static bool interstitialLoaded;

        /// <summary>The starter: whether adverts are there, and the credits a video and the offer wall give.</summary>
        public static void Start(bool adsAvailable, int videoCredits, int offerwallCredits)
        {
            SupersonicAgent.adsAvailable = adsAvailable;
            SupersonicAgent.videoCredits = videoCredits;
            SupersonicAgent.offerwallCredits = offerwallCredits;
            interstitialLoaded = false;
        }

        public static bool isRewardedVideoAvailable() { return adsAvailable; }

        public static void loadInterstitial() { interstitialLoaded = adsAvailable; }

        public static bool isInterstitialReady() { return adsAvailable && interstitialLoaded; }

        /// <summary>done(watched, credits); without an advert, done(false, 0).</summary>
        public static void showRewardedVideo(Action<bool, int> done)
        {
            if (!adsAvailable) { done(false, 0); return; }
            videosShown++;
            done(true, videoCredits);
        }

        /// <summary>An interstitial must be loaded first, and is used up by showing it.</summary>
        public static void showInterstitial(Action<bool> done)
        {
            bool ready = isInterstitialReady();
            interstitialLoaded = false;
            if (ready) interstitialsShown++;
            done(ready);
        }

        /// <summary>done(credited, credits): the credits not yet reported, then none.</summary>
        public static void showOfferwall(Action<bool, int> done)
        {
            if (!adsAvailable) { done(false, 0); return; }
            offerwallsShown++;
            int credits = offerwallCredits;
            offerwallCredits = 0;
            done(credits > 0, credits);
        }
    }
}
