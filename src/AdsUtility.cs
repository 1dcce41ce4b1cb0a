/*
 * Static helpers between the game and the ad manager. The exit interstitial shows only while the
 * RemoveAds pref is 0, its default. removeAds sets that pref to 1, and nothing here sets it back.
 */
using UnityEngine;

public static class AdsUtility
{
    public static void showExitAd()
    {
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0)
        {
            AdmobMediationManager.Instance.showInterstitialAd(true);
        }
    }

    public static void showRewardedVideo(MonoBehaviour callingScript)
    {
        AdmobMediationManager.Instance.showRewardedAd(callingScript);
    }

    public static void removeAds()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
    }
}
