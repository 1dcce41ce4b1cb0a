/*
 * Drives the main menu scene. It shows saved lengths and coins, handles button clicks, and puts an
 * optional rewarded video in front of each game mode. Picking a mode stores it in
 * rewardedVideoType and opens the bigger-truck dialog. The dialog's yes path plays a video, and
 * its no path calls RewardedVideoComplete directly, which starts the stored mode or grants coins.
 * Since that callback reads rewardedVideoType and videoPlayed, both must be set before a video is
 * requested. Purchase results come back through PurchaseSuccessful and PurchaseFailed, matched
 * against the first two SKU entries.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuGUI : MonoBehaviour , IGSSInAppPurchases , RewardedVideoListenrer
{
    [Header("GameObjects")]
    public GameObject mainMenuCanvas;
    public GameObject settingsCanvas;
    public GameObject loadingScreen;
    public GameObject vehicleSelection;
    public GameObject rewardedVideoStartBiggerDialog;
    public GameObject removeAdsObject;
    public GameObject truckObj;

    /// <summary>
    /// Selects what RewardedVideoComplete does after a video ends or is declined. EndlessMode and
    /// ChallengeMode both load scene 1 and differ only in the challenge flag.
    /// </summary>
    public enum RewardedVideoType
    {
        EndlessMode,
        MultiplayerMode,
        ChallengeMode,
		Coins
    }

    [Header("Text Components")]
    public Text bestLengthText, lastLengthText,multiplayerLoadingText,coinsText;
    public InputField nameInput;

    /// <summary>
    /// Filled from Constants in Start and used here only for the two length labels.
    /// </summary>
    [HideInInspector]public int lastLength, bestLength;
    [HideInInspector]public RewardedVideoType rewardedVideoType;

    private AudioSource buttonClickAudioSource;
    private TruckSelection truckSelection;

    [HideInInspector]
    public bool isAdsAllowed;

    public static MainMenuGUI instance;
    bool videoPlayed;
    void Start ()
    {
        isAdsAllowed = true;
        bestLength = Constants.GetMaximumLength();
        lastLength = Constants.GetLastLength();
        bestLengthText.text = "LONGEST LENGTH EVER IS " + bestLength;
        lastLengthText.text = "LENGTH IN LAST MATCH WAS " + lastLength;
        // Sets time scale back to 1 so the menu runs at normal speed whatever value the previous
        // scene left.
        Time.timeScale = 1;
        AudioListener.volume = Constants.GetSoundStatus();
        // Clears both mode flags on every menu start, so a mode chosen earlier does not carry into
        // the next load of scene 1. RewardedVideoComplete sets one of them again when needed.
        Constants.SetChallengeMode(0);
        Constants.SetMultiplayerMode(0);
        // The remove-ads button shows only while the "RemoveAds" pref is 0, which is also its
        // value when unset.
        removeAdsObject.SetActive(PlayerPrefs.GetInt("RemoveAds",0) == 0);
        truckSelection = vehicleSelection.GetComponent<TruckSelection>();
    }

    void Awake()
    {
        // Set in Awake so the reference exists before any Start runs. Each scene load replaces it
        // with the new menu.
        instance = this;
        nameInput.text = PlayerPrefs.GetString("PLAYER_NAME", "Player1");
        buttonClickAudioSource = GetComponent<AudioSource>();
        coinsText.text = Constants.GetCoins().ToString();
    }
    void Update()
    {
        // Start sets isAdsAllowed to true, and nothing in this class clears it.
        if (Input.GetKeyDown(KeyCode.Escape) && isAdsAllowed)
        {
            AdsUtility.showExitAd();
        }
    }

    public void RewardedVideoComplete () 
    {
        // The name is saved before any mode loads or coins are granted, taken from the field's
        // text component.
        PlayerPrefs.SetString("PLAYER_NAME", nameInput.textComponent.text);
        // Only YesToBiggerTruck sets this to true; NoToBiggerTruck and WatchVideoForCoins clear it
        // first, so the longer start of 5 is applied only after that video.
        if (videoPlayed)
        {
             Constants.SetStartLonger(5);

        }
        switch (rewardedVideoType)
        {
            case RewardedVideoType.EndlessMode:
                      CustomAnalytics.logDesignEvent("ChallengesCompleted_" + Constants.GetClearedChallenges());
                     CustomAnalytics.logDesignEvent("MaximumLifeDuration_" + Constants.GetMaximumTime());
                     // Shows the single-player panel before the blocking scene load.
                     LoadingManager(false);
                     SceneManager.LoadScene(1);
                break;
            case RewardedVideoType.MultiplayerMode:
                // The flag is set before the coroutine starts, so the scene it activates already
                // sees multiplayer mode.
                Constants.SetMultiplayerMode(1);
                StartCoroutine(MultiplayerLoader());
                break;
            case RewardedVideoType.ChallengeMode:
                CustomAnalytics.logDesignEvent("ChallengesCompleted_" + Constants.GetClearedChallenges());
                CustomAnalytics.logDesignEvent("MaximumLifeDuration_" + Constants.GetMaximumTime());
                LoadingManager(false);
                Constants.SetChallengeMode(1);
                SceneManager.LoadScene(1);
                break;
            case RewardedVideoType.Coins:
                    // Each coins video adds 100 to the stored total. Both labels are refreshed
                    // because the truck selection panel keeps its own coins text.
                    Constants.SetCoins(Constants.GetCoins() + 100);
                    vehicleSelection.GetComponent<TruckSelection>().coinsText.text = Constants.GetCoins().ToString();
                    coinsText.text = Constants.GetCoins().ToString();
                break;
        }
    }
	
	public void WatchVideoForCoins()
	{
		ButtonClick();
		videoPlayed = false;
		rewardedVideoType = RewardedVideoType.Coins;
		AdsUtility.showRewardedVideo(this);
	}

    public void OnEndlessMode()
    {
        ButtonClick();
        rewardedVideoType = RewardedVideoType.EndlessMode;
        rewardedVideoStartBiggerDialog.SetActive(true);
    }

    public void OnMultiplayerMode()
    {
        ButtonClick();
        if (PhotonGameManager.Instance.isInternet)
        {
            rewardedVideoType = RewardedVideoType.MultiplayerMode; 
            rewardedVideoStartBiggerDialog.SetActive(true);
        }
        else 
        {
            // Offline, no mode is stored and no dialog opens.
            PhotonGameManager.Instance.internetDisconnectedCanvas.SetActive(true);
        }
    }

    public void OnChallengeMode()
    {
        ButtonClick();
        rewardedVideoType = RewardedVideoType.ChallengeMode;
        rewardedVideoStartBiggerDialog.SetActive(true);
    }

    public void OnSettingsClick()
    {
        ButtonClick();
        truckObj.SetActive(false);
        mainMenuCanvas.SetActive(false);
        settingsCanvas.SetActive(true);
    }

    /// <summary>
    /// Child 0 is the single-player panel and child 1 the multiplayer one, and only one of them is
    /// ever active. The loading screen needs at least two children.
    /// </summary>
    private void LoadingManager(bool isMultiplayer)
    {
        loadingScreen.SetActive(true);
        loadingScreen.transform.GetChild(0).gameObject.SetActive(!isMultiplayer);
        loadingScreen.transform.GetChild(1).gameObject.SetActive(isMultiplayer);
    }

    /// <summary>
    /// Passing true shows vehicle selection and hides the truck and menu canvas, and false does the
    /// reverse.
    /// </summary>
    public void VehicleSelectionToggle(bool isVisible)
    {
        ButtonClick();
        truckObj.SetActive(!isVisible);
        mainMenuCanvas.SetActive(!isVisible);
        vehicleSelection.SetActive(isVisible);
    }

    public void YesToBiggerTruck()
    {
        videoPlayed = true;
        ButtonClick();
        CustomAnalytics.logDesignEvent("YESRewardedVideoForBiggerTrain");
        AdsUtility.showRewardedVideo(this);
    }

    public void NoToBiggerTruck()
    {
        CustomAnalytics.logDesignEvent("NORewardedVideoForBiggerTrain");
        videoPlayed = false;
        ButtonClick();
        RewardedVideoComplete();
    }

    /// <summary>
    /// Loads scene 1 in the background with activation held, while a displayed counter rises from
    /// 1/10 to 10/10. Each step waits a random realtime span of 10 to 75 frame times; at 60 fps
    /// that is about 0.17 to 1.25 s per step.
    /// </summary>
    IEnumerator MultiplayerLoader()
    {
       
        LoadingManager(true);
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(1);
        asyncOperation.allowSceneActivation = false;
        int onlineMembers = 0;
        while (onlineMembers<10)
        {
            onlineMembers++;
            multiplayerLoadingText.text = onlineMembers + "/10";
            yield return new WaitForSecondsRealtime(Random.Range(Time.deltaTime*10, Time.deltaTime*75));
        }
        LoadingManager(false);
        // While activation is held, Unity stops load progress at 0.9, so this 0.85 threshold can
        // be reached. A threshold above 0.9 would loop forever.
        while (asyncOperation.progress < 0.85f)
        {
            yield return null;
        }
        asyncOperation.allowSceneActivation = true;
    }

    public void ButtonClick()
    {
        buttonClickAudioSource.Play();
    }

    public void RemoveAdsInApp()
    {
        ButtonClick();
        CustomAnalytics.logDesignEvent("InAppClicked_REMOVE_ADS");
        // Index 0 is the remove-ads item. The result arrives through PurchaseSuccessful or
        // PurchaseFailed because this object is passed as the listener.
        GSSInAppPurchases.PurchaseItem(GSSInAppPurchases.instance.SKUS[0].ID,this);
    }

    public void PurchaseSuccessful(string sku)
    {
       // SKU 0 removes ads and hides the button, and SKU 1 unlocks all trucks. Any other SKU is
       // only logged.
       if(sku.Equals(GSSInAppPurchases.instance.SKUS[0].ID))
        {
            AdsUtility.removeAds();
            removeAdsObject.SetActive(false);
        }
       else if (sku.Equals(GSSInAppPurchases.instance.SKUS[1].ID))
        {
            truckSelection.UnlockAllTruck();
        }

       CustomAnalytics.logDesignEvent("InAppPurchasingSuccessful_" + sku);
    }

    public void PurchaseFailed(string sku)
    {
        CustomAnalytics.logDesignEvent("InAppPurchasingFailed_" + sku);
    }

    public void MoreGames()
    {
        // Both store buttons log an analytics event, play the click sound and then open an
        // external store page.
        CustomAnalytics.logDesignEvent("MoreGamesPressed");
        ButtonClick();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void RateUs()
    {
        CustomAnalytics.logDesignEvent("RateUsPressed");
        ButtonClick();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.truckgame");
    }
}
