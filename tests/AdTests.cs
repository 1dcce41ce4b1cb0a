using System;
using System.Globalization;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdTests : GameRun
{
    AdmobMediationManager Ads => AdmobMediationManager.Instance;

    // Which network showed the interstitial that this call asked for.
    string Interstitial(bool isExitAd)
    {
        var before = Log.Length;
        Ads.showInterstitialAd(isExitAd);
        var logged = Log.Substring(before);
        // ConsoliAds is checked first; an AdMob show is recognised by the interstitial unit's show
        // line ending in a newline, and anything else counts as "none".
        return logged.Contains("ConsoliAds: interstitial") ? "ConsoliAds" : logged.Contains("0000000003: show\n") ? "AdMob" : "none";
    }

    [Fact]
    public void OneAdManagerLastsAcrossSceneLoadsAndPlaysMusicWhenItIsOn()
    {
        Start();
        var ads = Ads;
        Assert.True(ads.GetComponent<AudioSource>().isPlaying);
        SceneManager.LoadScene(1);
        Engine.Frame();
        Assert.True(Active("Player"));
        Assert.Same(ads, Ads);
        Assert.Single(Engine.objects, g => g.activeInHierarchy && g.GetComponent<AdmobMediationManager>() != null);

        // Set after the first run, so it only takes effect at the next Start, which reuses the
        // same prefs file.
        PlayerPrefs.SetInt("MusicStatus", 0);
        Start();
        Assert.False(Ads.GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// A launch two days ago is one day short of the three-day delay, and three days ago meets it;
    /// the last row repeats the first under Thai culture, whose default calendar is Buddhist, so
    /// the stored date must be read the same whatever the current culture.
    /// </summary>
    [Theory]
    [InlineData(2, "none", "")]
    [InlineData(3, "AdMob", "")]
    [InlineData(2, "none", "th-TH")]
    public void InterstitialsWaitUntilTheDelayHasPassedSinceTheFirstLaunch(int daysAgo, string shown, string culture)
    {
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        Start(setup: () => PlayerPrefs.SetString("AppLaunchdate", DateTime.Now.AddDays(-daysAgo).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)));
        // Set after Start but before consent and the show, and it still decides the result.
        Ads.adDelayInDays = 3;
        Do("Consent ConsentAccepted");
        Assert.Equal(shown, Interstitial(false));
    }

    [Fact]
    public void BannerBeforeInitialisationIsReplayedAndLargeBannerDropped()
    {
        Start();
        // Both requests come before consent, while the SDK hasn't started; only the normal banner
        // is kept and loaded once consent starts it.
        Ads.showBanner();
        Ads.ShowLargeBanner(300, 250, 0, 0);
        Do("Consent ConsentAccepted");
        Assert.Contains("Banner ca-app-pub-0000000000000000/0000000001: load", Log);
        Assert.DoesNotContain("0000000002", Log);

        // Now that the SDK is running, the large banner loads straight away.
        Ads.ShowLargeBanner(300, 250, 0, 0);
        Assert.Contains("Banner ca-app-pub-0000000000000000/0000000002: load", Log);
        Ads.hideBanner();
        Ads.hideBigBanner();
        Assert.Contains("Banner ca-app-pub-0000000000000000/0000000001: hide", Log);
        Assert.Contains("Banner ca-app-pub-0000000000000000/0000000002: hide", Log);
    }

    [Fact]
    public void InterstitialsRotateTwoAdMobToOneConsoliAdsAndExitAdsLeaveTheCount()
    {
        Start();
        Do("Consent ConsentAccepted");
        // AdCount starts at 1 in each run. Counting only the four non-exit calls, the first,
        // second and fourth go to AdMob and the third to ConsoliAds; the exit call in second place
        // shows AdMob and doesn't advance that count.
        Assert.Equal(
            new[] { "AdMob", "AdMob", "AdMob", "ConsoliAds", "AdMob" },
            new[] { Interstitial(false), Interstitial(true), Interstitial(false), Interstitial(false), Interstitial(false) });
    }

    [Theory]
    [InlineData("ca-app-pub-0000000000000000~0000000009")]
    [InlineData(null)]
    public void OtherApplovinIdsShowOnlyAdMob(string gpApplovinID)
    {
        Start();
        ConsoliAds.Instance.adIDList.gpApplovinID = gpApplovinID;
        Do("Consent ConsentAccepted");
        Assert.Equal(new[] { "AdMob", "AdMob", "AdMob" }, new[] { Interstitial(false), Interstitial(false), Interstitial(false) });
    }

    [Fact]
    public void InterstitialThatFailedToLoadIsFilledByConsoliAdsAndRequestedAgain()
    {
        Start();
        Ads.InterestitialID = "";
        Do("Consent ConsentAccepted");
        Assert.Contains("Interstitial : load, failed", Log);
        Assert.Equal("ConsoliAds", Interstitial(false));
        // Two requests in all: the first one and a repeat after the failed load.
        Assert.Equal(2, Count("Requesting Interetitial Ad"));
        Assert.Contains("HandleFailedToReceiveAd event received with message: No ad unit ID", Log);
    }

    [Fact]
    public void EscapeInTheMenuShowsTheExitAdUntilAdsAreRemoved()
    {
        Start();
        // Escape in the menu after consent shows the interstitial unit once as the exit ad; after
        // removeAds the same key adds no further show.
        Do("Consent ConsentAccepted", "key Escape");
        Assert.Equal(1, Count("0000000003: show"));
        AdsUtility.removeAds();
        Do("key Escape");
        Assert.Equal(1, Count("0000000003: show"));
    }

    [Fact]
    public void RewardedVideoWithNoneLoadedGivesFalseAndRequestsAnother()
    {
        Start();
        Ads.RewardedID = "";
        Do("Consent ConsentAccepted");
        Assert.False(Ads.showRewardedAd(MainMenuGUI.instance));
        Assert.Contains("Cant Show Rewarded Video, Ad not Loaded Yet.", Log);
        Assert.Equal(2, Count("Requesting Rewarded Ad"));
    }

    [Fact]
    public void RewardedVideoForAScriptThatIsNoListenerOnlyLogsTheReward()
    {
        Start();
        Do("Consent ConsentAccepted");
        // The game manager isn't a reward listener: the video still shows and the call returns
        // true, but the reward only reaches the log.
        Assert.True(Ads.showRewardedAd(PhotonGameManager.Instance));
        Assert.Contains("Call Back Object is Null", Log);
    }

    [Fact]
    public void OnApplicationQuitRemovesTheRewardedVideoHandlers()
    {
        Start();
        Do("Consent ConsentAccepted");
        // After quit, the manager's call returns false, and showing the SDK's ad directly still
        // logs a show but no completion, so the manager no longer hears the ad's events.
        Ads.onApplicationQuit();
        Assert.False(Ads.showRewardedAd(MainMenuGUI.instance));
        RewardBasedVideoAd.Instance.Show();
        Assert.Contains("RewardedVideo ca-app-pub-0000000000000000/0000000004: show", Log);
        Assert.DoesNotContain("Rewarded Video Complete", Log);
    }
}
