using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameRun
{
    [Fact]
    public void MenuShowsTheRecordsCoinsAndNameAndOpensSettingsAndVehicleSelection()
    {
        // Set in setup so the values are in the file before the menu first reads them.
        Start(setup: () =>
        {
            PlayerPrefs.SetInt("MaximumLength", 42);
            PlayerPrefs.SetInt("LastLength", 17);
            PlayerPrefs.SetInt("Coins", 250);
            PlayerPrefs.SetInt("SoundStatus", 0);
            PlayerPrefs.SetString("PLAYER_NAME", "Trucker");
        });
        Assert.Equal("LONGEST LENGTH EVER IS 42", Get<Text>("BestLength").text);
        Assert.Equal("LENGTH IN LAST MATCH WAS 17", Get<Text>("LastLength").text);
        Assert.Equal("250", Get<Text>("Coins").text);
        Assert.Equal("Trucker", Get<Text>("Name").text);
        // SoundStatus 0 mutes the whole listener.
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Active("RemoveAds"));

        Do("Menu VehicleSelectionToggle true");
        // Opening vehicle selection hides the menu canvas and the truck; closing it and opening
        // settings gives the same picture, with settings shown instead.
        Assert.True(Active("VehicleSelection") && !Active("MainMenuCanvas") && !Active("Truck"));
        Do("Menu VehicleSelectionToggle false", "Menu OnSettingsClick");
        Assert.True(Active("Settings") && !Active("VehicleSelection") && !Active("MainMenuCanvas") && !Active("Truck"));

        // The removal is saved to prefs, so the next run starts without the button.
        AdsUtility.removeAds();
        Start();
        Assert.False(Active("RemoveAds"));
    }

    [Fact]
    public void NoToBiggerTruckStartsEndlessAtOnceWithTheNameSaved()
    {
        Start();
        Do("Menu OnEndlessMode");
        Assert.True(Active("BiggerTruckDialog"));
        // The command sets the input field's text property, as typing would, before the dialog's
        // No is pressed.
        Do("NameInput set_text Trucker", "Menu NoToBiggerTruck");
        Assert.True(Active("Player"));
        Assert.Equal("Trucker", PlayerPrefs.GetString("PLAYER_NAME", ""));
        Assert.Equal(0, PlayerPrefs.GetInt("StartLonger", 0));
        // The -1 default makes sure the run stored an explicit 0 rather than leaving the key
        // unset.
        Assert.Equal(0, PlayerPrefs.GetInt("ChallengeMode", -1));
    }

    [Fact]
    public void YesToBiggerTruckPlaysAVideoThenStartsTheChallengeFiveLonger()
    {
        Start();
        // Consent comes first so the ad SDKs are running and a rewarded video can be shown for the
        // Yes.
        Do("Consent ConsentAccepted", "Menu OnChallengeMode", "Menu YesToBiggerTruck");
        Assert.Contains("RewardedVideo ca-app-pub-0000000000000000/0000000004: show", Log);
        Assert.True(Active("Player"));
        Assert.Equal(5, PlayerPrefs.GetInt("StartLonger", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("ChallengeMode", 0));
    }

    [Fact]
    public void MultiplayerCountsOneToTenPlayersBeforeTheGameLoads()
    {
        Start();
        // Set after Start, so the menu is online only from the moment the mode is chosen.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Do("wait 0.02", "Menu OnMultiplayerMode", "Menu NoToBiggerTruck");
        var counter = Get<Text>("MultiplayerLoading");
        var shown = new List<string>();
        // Each new counter text is recorded once as frames pass, for up to 1000 frames or until
        // the game loads. The list starts empty, so a null text before the counter begins is never
        // recorded, and the result must be exactly 1/10 to 10/10 in order, none skipped or
        // repeated.
        for (var frame = 0; frame < 1000 && !Active("Player"); frame++)
        {
            if (counter.text != shown.LastOrDefault()) shown.Add(counter.text);
            Engine.Frame();
        }
        Assert.Equal(Enumerable.Range(1, 10).Select(n => n + "/10"), shown);
        Assert.True(Active("Player"));
        Assert.Equal(1, PlayerPrefs.GetInt("MultiplayerMode", 0));
    }

    [Fact]
    public void MultiplayerWithoutInternetShowsTheDisconnectedCanvas()
    {
        Start();
        // Runs are offline by default, so choosing multiplayer shows the disconnected canvas
        // instead of the bigger-truck dialog.
        Do("Menu OnMultiplayerMode");
        Assert.True(Active("InternetDisconnected"));
        Assert.False(Active("BiggerTruckDialog"));
    }

    [Fact]
    public void CoinsVideoAddsAHundredToBothCoinTexts()
    {
        Start(setup: () => PlayerPrefs.SetInt("Coins", 20));
        Do("Consent ConsentAccepted", "Menu WatchVideoForCoins");
        // The 20 saved coins plus the video's 100 give 120, in the menu and in vehicle selection
        // alike.
        Assert.Equal("120", Get<Text>("Coins").text);
        Assert.Equal("120", MainMenuGUI.instance.vehicleSelection.GetComponent<TruckSelection>().coinsText.text);
    }

    [Fact]
    public void RemoveAdsIsAnsweredUnpaidAndTheButtonStays()
    {
        Start();
        // AppStore.paid is false unless a test sets it and is reset after each test, so the
        // purchase fails and only the failure event is logged.
        Do("Menu RemoveAdsInApp");
        Assert.Contains("CustomAnalytics::DesignEvent InAppPurchasingFailed_remove_ads", Log);
        Assert.True(Active("RemoveAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds", 0));
    }

    [Fact]
    public void PaidPurchasesRemoveAdsAndUnlockAllTrucks()
    {
        Start();
        AppStore.paid = true;
        Do("Menu RemoveAdsInApp");
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds", 0));
        Assert.False(Active("RemoveAds"));
        // Buying the second SKU in the list unlocks every truck.
        GSSInAppPurchases.PurchaseItem(GSSInAppPurchases.instance.SKUS[1].ID, MainMenuGUI.instance);
        Assert.Equal(1, PlayerPrefs.GetInt("AllTrucksUnlocked", 0));
    }

    [Fact]
    public void MoreGamesAndRateUsOpenTheirStorePages()
    {
        Start();
        Do("Menu MoreGames", "Menu RateUs");
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/dev?id=", Log);
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", Log);
    }
}
