// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): a banner, an interstitial and the rewarded video
// load at once; a shown interstitial closes at once, and a shown rewarded video rewards, then closes.
using System;
using UnityStub;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        public bool IsShowing { get; private set; }

        /// <summary>
        /// The ad unit id, size and position are ignored here; the SDK uses them to request and
        /// place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            IsShowing = true;
        }

        public void Show()
        {
            IsShowing = true;
        }

        public void Hide()
        {
            IsShowing = false;
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("Interstitial ad shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        static RewardBasedVideoAd()
        {
            Engine.Resetting += () => instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        /// <summary>
        /// Marks the video as loaded at once and raises no load event, whereas the SDK loads
        /// asynchronously and reports the load through its events.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("Rewarded video shown");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
