// Stand-in for the Google Mobile Ads SDK (not the SDK): no ad network is reached. A load fills the
// ad at once unless its ad unit ID is empty or it is an interstitial that was shown; a show uses it
// up. Each call writes one log line.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("MobileAds: initialised " + appId);
    }

    public class AdRequest
    {
        internal string extras = "";

        public class Builder
        {
            AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                request.extras += " " + key + "=" + value;
                return this;
            }

            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    /// <summary>
    /// This Reward carries no type or amount, unlike the SDK's Reward.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    public class AdSize
    {
        /// <summary>
        /// Width and height are ignored here, while the SDK's AdSize keeps them.
        /// </summary>
        public AdSize(int width, int height)
        {
        }

        public static AdSize SmartBanner => new AdSize(0, 0);
    }

    public enum AdPosition { Top }

    // What every ad kind shares.
    public class Ad
    {
        string kind;
        protected string adUnitId;
        bool loaded, used;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected Ad(string kind, string adUnitId)
        {
            this.kind = kind;
            this.adUnitId = adUnitId;
        }

        protected void log(string what) => Debug.Log(kind + " " + adUnitId + ": " + what);

        public void LoadAd(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId) && !used;
            log("load" + request.extras + (loaded ? "" : ", failed"));
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = used ? "Ad already shown" : "No ad unit ID" });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            log(loaded ? "show" : "show, nothing loaded");
            if (!loaded) return;
            loaded = false;
            used = this is InterstitialAd;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            // Every rewarded video shown here grants its reward at once, between opening and
            // closing; in the SDK the reward comes only when the user finishes watching.
            Rewarded();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Rewarded()
        {
        }

        public void Destroy() => log("destroy");
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base("Interstitial", adUnitId)
        {
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        internal static RewardBasedVideoAd instance;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() : base("RewardedVideo", null)
        {
        }

        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            LoadAd(request);
        }

        protected override void Rewarded() => OnAdRewarded?.Invoke(this, new Reward());
    }

    public class BannerView : Ad
    {
        /// <summary>
        /// Size and position are ignored here, and nothing is drawn.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("Banner", adUnitId)
        {
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y) : base("Banner", adUnitId)
        {
        }

        public void Hide() => log("hide");
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        public static void SetGDPRConsentMetaData(bool consent) => Debug.Log("UnityAds: consent " + consent);
    }
}

namespace GoogleMobileAds.Api.Mediation.IronSource
{
    public static class IronSource
    {
        public static void SetConsent(bool consent) => Debug.Log("IronSource: consent " + consent);
    }
}
