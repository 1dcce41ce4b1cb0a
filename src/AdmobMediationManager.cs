/*
 * Wraps the Google Mobile Ads SDK as a singleton that survives scene loads and loads and shows
 * banner, custom-sized banner, interstitial and rewarded-video ads. Nothing loads until
 * initilaizeAds runs once with the user's consent choice. That call records the first-launch date
 * to decide whether interstitials may show yet, passes consent to the mediated networks, creates
 * the interstitial and rewarded objects and starts their first requests. A banner requested before
 * that is remembered and created afterwards, while other show calls return early. Every request
 * carries the npa extra when consent is false, and the close handlers reload interstitials and
 * rewarded videos so the next show has an ad ready.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobMediationManager : MonoBehaviour {

    System.DateTime AppLaunchDate;
    System.DateTime CurrentDate;
    /// <summary>
    /// Number of whole days after the first launch before interstitials may show; 0 lets them show
    /// from the first session. Banners and rewarded videos ignore it.
    /// </summary>
    public int adDelayInDays;

    //Ad IDs. Please Set them in the Prefab.
    public string AppID;
    public string BannerID;
    public string BigBannerID;
    public string InterestitialID;
    public string RewardedID;

    /// <summary>
    /// Static, so the interstitial rotation position survives scene reloads; it only takes the
    /// values 1, 2 and 3 and is read only when gpApplovinID is "-1".
    /// </summary>
    static int AdCount = 1; 
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Listener that receives the reward; showRewardedAd sets it and it stays until a later call
    /// replaces it.
    /// </summary>
    RewardedVideoListenrer RewardedcallbackObj;

    BannerView bannerView;
    BannerView bigBannerView;

    bool is_initialized = false;
    bool banner_is_called_before_init = false;
    /// <summary>
    /// Set only by initilaizeAds from the day count, and it gates interstitials alone.
    /// </summary>
    bool canAdBeShown = false;
    AdRequest inter_request;
    AdRequest rewarded_request;
    AdRequest banner_request;
    AdRequest bigBannerView_request;
    private static AdmobMediationManager _instance;
    /// <summary>
    /// Stays true until initilaizeAds stores the user's choice; every request builder reads it to
    /// decide whether to add the npa extra, which the Google Mobile Ads SDK treats as a request for
    /// non-personalized ads.
    /// </summary>
    bool m_consent = true;

    public static AdmobMediationManager Instance {
        get {
            // Finds the scene's manager on first use, even before its Awake has run, and marks it
            // to survive scene loads; returns null if the scene has none.
            if (_instance == null) {
                _instance = FindObjectOfType<AdmobMediationManager>(); 
                if (_instance && _instance.gameObject) {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    private static void log(string msg) 
    {
        Debug.Log("AdmobMediationManager::" + msg);
    }

    void Awake() 
    {
       
        // A short AppID only logs a warning; setup continues and the SDK is later initialized with
        // it anyway.
        if (AppID.Length < 5)
        {
            log("Ad IDs are not Configured, please configure them in prefab.");
        }

        // The first instance wins, even when the Instance getter found it before this Awake, and
        // later copies destroy themselves, so scene reloads never register ad handlers twice.
        if (_instance == null || _instance == this) 
        {
            _instance = this;
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
            // Only the surviving instance starts its music, so a duplicate destroyed below never
            // plays it.
            if (Constants.GetMusicStatus() > 0) {
                GetComponent<AudioSource>().Play();
            }
        }else
        {
            Destroy(gameObject);
        }
    }

    private void loadInterestitialRequest () {

        if (!m_consent) {   
            inter_request = new AdRequest.Builder().AddExtra("npa","1")
                .Build();
        }else {
            inter_request = new AdRequest.Builder().Build();
        }
        interstitial.LoadAd(inter_request);
        log("Requesting Interetitial Ad");

    }

    private void loadRewardedRequest() {

        if (!m_consent) {
            rewarded_request = new AdRequest.Builder().AddExtra("npa","1").Build();
        }else {
            rewarded_request = new AdRequest.Builder().Build();
        }
        rewardBasedVideo.LoadAd(rewarded_request, RewardedID);
        log("Requesting Rewarded Ad");
    }

    public void initilaizeAds(bool consent) {
        
        if (!is_initialized) {

            // The first-launch date is stored only once, as a Gregorian MM/dd/yyyy string whatever
            // the device's culture, and later parsed with en-US rules. Both dates are date-only, so
            // the time of day does not affect the count.
            if (PlayerPrefs.GetString("AppLaunchdate", string.Empty).Equals(string.Empty))
            {
                PlayerPrefs.SetString("AppLaunchdate", System.DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                AppLaunchDate = System.DateTime.Parse(System.DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture), new System.Globalization.CultureInfo("en-US", true));
            }
            else
            {
                AppLaunchDate = System.DateTime.Parse(PlayerPrefs.GetString("AppLaunchdate", string.Empty), new System.Globalization.CultureInfo("en-US", true));
            }

            CurrentDate = System.DateTime.Parse(System.DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture), new System.Globalization.CultureInfo("en-US", true));
            // Example: a first launch three calendar days ago gives 3.0, so interstitials are
            // allowed with adDelayInDays 3 and not with 4. The dates are read only here, so the
            // result holds for the whole session.
            double passedDaysSinceAppLaunched = CurrentDate.Subtract(AppLaunchDate).TotalDays;

            if ( passedDaysSinceAppLaunched >= adDelayInDays || adDelayInDays == 0) {
                canAdBeShown = true;
                log("Ads can be shown because the differece is "+passedDaysSinceAppLaunched);
            }else {
                canAdBeShown = false;
                log("Ads can NOT be shown because the differece is " + passedDaysSinceAppLaunched);
            }
            
            // Consent is stored before the first interstitial and rewarded requests below, so
            // those requests already honor it.
            m_consent = consent;
            // Initialize the Google Mobile Ads SDK.
            MobileAds.Initialize(AppID);

            // A failure to pass consent to the Unity Ads or IronSource mediation adapters is only
            // logged, so ad setup still completes.
            try {
                GoogleMobileAds.Api.Mediation.UnityAds.UnityAds.SetGDPRConsentMetaData(m_consent);
                GoogleMobileAds.Api.Mediation.IronSource.IronSource.SetConsent(m_consent);
            }catch(System.Exception e ) {
                log("Error while Setting Network Consent: " + e.ToString());
            }
            interstitial = new InterstitialAd(InterestitialID);
            loadInterestitialRequest();

            interstitial.OnAdLoaded += HandleInterstitialOnAdLoaded;
            interstitial.OnAdFailedToLoad += HandleInterstitialOnAdFailedToLoad;
            interstitial.OnAdOpening += HandleInterstitialOnAdOpened;
            interstitial.OnAdClosed += HandleInterstitialOnAdClosed;

            // RewardBasedVideoAd is a shared SDK singleton, so the same object is reused for every
            // rewarded load rather than recreated like the interstitial.
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            loadRewardedRequest();

            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            // Set before creating a pending banner, because showBanner would otherwise defer it
            // again.
            is_initialized = true;
            if (banner_is_called_before_init) { //this starts banner after the init
                banner_is_called_before_init = false;
                showBanner();
            }
        }    
    }

    /// <summary>
    /// Removes all event handlers attached earlier
    /// </summary>
    public void onApplicationQuit() {
        // Clearing is_initialized lets a later initilaizeAds call rebuild everything; the empty
        // catch covers calls made before initialization, when interstitial and rewardBasedVideo
        // are still null.
        try {
            is_initialized = false;
            interstitial.OnAdLoaded -= HandleInterstitialOnAdLoaded;
            interstitial.OnAdFailedToLoad -= HandleInterstitialOnAdFailedToLoad;
            interstitial.OnAdOpening -= HandleInterstitialOnAdOpened;
            interstitial.OnAdClosed -= HandleInterstitialOnAdClosed;

            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        }catch (System.Exception) {
        }    
    }

    #region Banner
    public void HandleOnBannerAdLoaded(object sender, System.EventArgs args)
    {
        log("HandleBannerAdLoaded event received");
    }

    public void HandleOnBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        
        log("HandleBannerFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnBigBannerAdLoaded(object sender, System.EventArgs args)
    {
        
        log("HandleBigBannerAdLoaded event received");
    }

    public void HandleOnBigBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        
        log("HandleBigBannerFailedToReceiveAd event received with message: " + args.Message);
    }

    /**Banner Ad only shows if initalization finished, 
     * otherwise it is shown as soon as initialization is done.
     **/
    public void showBanner() {
        // An early call only sets a flag, and the banner is created once initialization finishes;
        // several early calls still produce one banner.
        if (!is_initialized)
        {
            banner_is_called_before_init = true;
            return;
        }
        // At most one top banner exists. The old view is unsubscribed before Destroy so its late
        // events do not reach the handlers, and then it is replaced.
        if(bannerView!=null)
        {
            bannerView.OnAdLoaded -= HandleOnBannerAdLoaded;
            bannerView.OnAdFailedToLoad -= HandleOnBannerAdFailedToLoad;
            bannerView.Destroy();
        }
        bannerView = new BannerView(BannerID, AdSize.SmartBanner, AdPosition.Top);

        bannerView.OnAdLoaded += HandleOnBannerAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleOnBannerAdFailedToLoad;

        if (!m_consent) {
            banner_request = new AdRequest.Builder().AddExtra("npa", "1").Build();
        } else {
            banner_request = new AdRequest.Builder().Build();
        }
        bannerView.LoadAd(banner_request);         
    }
    /**Banner Ad only shows if initalization finished**/
    public void ShowLargeBanner(int width, int height, int posX, int posY) {
        // Unlike showBanner, a call made before initialization is dropped, not deferred.
        if (!is_initialized)
        {
            return;
        }
        if (bigBannerView != null)
        {
            bigBannerView.OnAdLoaded -= HandleOnBigBannerAdLoaded;
            bigBannerView.OnAdFailedToLoad -= HandleOnBigBannerAdFailedToLoad;
            bigBannerView.Destroy();
        }
        // Create special Banner View Ad Size
        AdSize adSize = new AdSize(width, height);
        // Placed at posX, posY with the given width and height, instead of at an anchored position
        // like the top banner.
        bigBannerView = new BannerView(BigBannerID, adSize,posX,posY);
        // Called when an ad request has successfully loaded.
        bigBannerView.OnAdLoaded += HandleOnBigBannerAdLoaded;
        // Called when an ad request failed to load.
        bigBannerView.OnAdFailedToLoad += HandleOnBigBannerAdFailedToLoad;
        
        if (!m_consent) {
            bigBannerView_request= new AdRequest.Builder().AddExtra("npa","1").Build();
        }else {
            bigBannerView_request = new AdRequest.Builder().Build();
        }
        bigBannerView.LoadAd(bigBannerView_request);    
    }

    public void hideBanner()
    {
        if( bannerView != null )
        {
            bannerView.OnAdLoaded -= HandleOnBannerAdLoaded;
            bannerView.OnAdFailedToLoad -= HandleOnBannerAdFailedToLoad;
            // Hidden and destroyed, so a later showBanner builds a fresh view and request rather
            // than reshowing this one.
            bannerView.Hide();
            bannerView.Destroy();
        }
    }

    public void hideBigBanner()
    {
        if( bigBannerView != null )
        {
            bigBannerView.OnAdLoaded -= HandleOnBigBannerAdLoaded;
            bigBannerView.OnAdFailedToLoad -= HandleOnBigBannerAdFailedToLoad;
            bigBannerView.Hide();
            bigBannerView.Destroy();
        }
    }
    #endregion

    #region Interestitial and Rewarded

    /**Interestitial Ad only shows if initalization finished**/
    public void showInterstitialAd(bool isExitAd) {
        // Both SDK initialization and the launch-day delay must allow it; otherwise the call only
        // logs.
        if (!is_initialized || !canAdBeShown) {
            log("Cant Show Ads. SDK not Initialized or Ads are set to Show After some Days.");
            return;
        }

        // Exit ads, and any call while gpApplovinID is null, use this manager's interstitial
        // directly.
        if (ConsoliAds.Instance.adIDList.gpApplovinID != null && !isExitAd)
        {
            // With gpApplovinID "-1" the calls rotate. AdCount 1 shows this SDK's interstitial and
            // becomes 2, 2 shows it and becomes 3, and 3 hands off to ConsoliAds and resets to 1,
            // so two of every three calls use this SDK.
            if (ConsoliAds.Instance.adIDList.gpApplovinID.Equals("-1"))
            {
                if (AdCount == 3)
                {
                    AdCount = 1;
                    ConsoliAds.Instance.ShowInterstitial(0);
                }
                else if (AdCount == 1 || AdCount == 2)
                {
                    AdCount = AdCount + 1;
                    if (interstitial.IsLoaded())
                    {
                        interstitial.Show();
                    }
                    else
                    {
                        log("Interestitial Ad is not Loaded.");
                        // On this SDK's turn, an unloaded interstitial falls back to ConsoliAds
                        // for this call and starts a new request; the rotation has already
                        // advanced.
                        ConsoliAds.Instance.ShowInterstitial(0);
                        loadInterestitialRequest();
                    }
                }  
            }
            else
            {
                // Any other gpApplovinID uses this SDK only, with no fallback.
                if (interstitial.IsLoaded())
                {
                    interstitial.Show();
                }
                else
                {
                    log("Interestitial Ad is not Loaded.");
                    loadInterestitialRequest();
                }  
            }
        }
        else
        {
            if (interstitial.IsLoaded()) {
                interstitial.Show();
            }else {
                log("Interestitial Ad is not Loaded.");
                loadInterestitialRequest();
            }
        }
        
    }

    /**Rewarded Ad only shows if initalization finished**/
    public bool showRewardedAd(MonoBehaviour callingScript) {
        // Returns whether an ad was shown; it ignores the launch-day delay that interstitials
        // obey.
        if (!is_initialized) {
            return false;
        }
        if(rewardBasedVideo.IsLoaded())
        {
            if (callingScript != null) {
                // A script that does not implement RewardedVideoListenrer becomes null here, so
                // the reward is only logged; a null callingScript keeps the previous listener.
                RewardedcallbackObj = callingScript as RewardedVideoListenrer;
                 
            }
            rewardBasedVideo.Show();
            return true;
        }
        else
        {
            log("Cant Show Rewarded Video, Ad not Loaded Yet.");
            // A failed show starts a new load so that a later call can succeed.
            loadRewardedRequest();
            return false;
        }   
    }

    #region Interestitial Event Handlers
    public void HandleInterstitialOnAdLoaded(object sender, System.EventArgs args)
    {
       
        log("HandleAdLoaded event received");
    }

    public void HandleInterstitialOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        
        log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleInterstitialOnAdOpened(object sender, System.EventArgs args)
    {
       
        log("HandleAdOpened event received");
    }

    /// <summary>
    /// A shown interstitial can't load again, so on close a new one is made and loaded, and the
    /// next interstitial is ready without a separate request.
    /// </summary>
    public void HandleInterstitialOnAdClosed(object sender, System.EventArgs args)
    {
        log("HandleAdClosed event received");
        interstitial.Destroy();
        interstitial = new InterstitialAd(InterestitialID);
        interstitial.OnAdLoaded += HandleInterstitialOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOnAdOpened;
        interstitial.OnAdClosed += HandleInterstitialOnAdClosed;
        loadInterestitialRequest();
    }
    #endregion
    #region Rewarded Video Event Handlers
    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        
        log("HandleRewardBasedVideoLoaded event received");
        
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        
        log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        log("HandleRewardBasedVideoClosed event received");
        // Reloads after every close, rewarded or not, so the next showRewardedAd normally finds an
        // ad.
        loadRewardedRequest();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        log("Rewarded Video Complete User Shall be rewarded");
        // The listener is not cleared after use, so each later reward goes to it until another
        // showRewardedAd call replaces it.
        if (RewardedcallbackObj != null)
        {
            RewardedcallbackObj.RewardedVideoComplete();
        }
        else {
            log("Call Back Object is Null, Cant Reward Users. Needs a Fix in Code.");
        }
    }

    #endregion
    #endregion
}
