/*
 * Builds both scenes in code for Engine. Register stores the MainMenu and Game builders under
 * indexes 0 and 1, and Engine.LoadScene runs one after destroying the previous scene's root
 * objects, then wakes the new active scripts. Each builder first makes the AdManager prefab and a
 * SceneLoader that holds it. It then creates objects with Make and Label and fills the public
 * fields the game's scripts read. Objects made inactive get no Awake or Start until they are
 * activated, and neither Find nor a command can reach them before then.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// The two scenes as their scene files would hold them: 0 the main menu, 1 the game.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // An index with no builder here makes Engine.LoadScene throw KeyNotFoundException.
        Engine.scenes[0] = MainMenu;
        Engine.scenes[1] = Game;
    }

    /// <summary>
    /// The GameObject constructor adds the object to Engine.objects and attaches it under parent,
    /// so each call puts the object straight into the scene being built.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name, parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    // The ad manager prefab, made again by every scene.
    static void SceneLoader()
    {
        // Engine.Prefab marks the object as an asset, so it is never active in the hierarchy and
        // LoadScene does not destroy it; each scene load adds one more AdManager prefab.
        var prefab = Engine.Prefab("AdManager");
        prefab.AddComponent<AudioSource>();
        var ads = prefab.AddComponent<AdmobMediationManager>();
        ads.AppID = "ca-app-pub-0000000000000000~0000000000";
        ads.BannerID = "ca-app-pub-0000000000000000/0000000001";
        ads.BigBannerID = "ca-app-pub-0000000000000000/0000000002";
        ads.InterestitialID = "ca-app-pub-0000000000000000/0000000003";
        ads.RewardedID = "ca-app-pub-0000000000000000/0000000004";
        ads.adDelayInDays = 0;
        Make("SceneLoader").AddComponent<SceneLoader>().objectToLoad = prefab;
    }

    static void MainMenu()
    {
        SceneLoader();

        var consent = Make("Consent").AddComponent<Consent>();
        // The consent buttons start inactive under Consent, so Host's show does not list them
        // while they are hidden.
        consent.AcceptButton = Make("Accept", consent.gameObject, false);
        consent.DeclineButton = Make("Decline", consent.gameObject, false);
        consent.PrivacyPolicyButton = Make("Privacy", consent.gameObject, false);
        consent.mText = Label("PolicyText", consent.gameObject);

        var menu = Make("Menu");
        menu.AddComponent<AudioSource>();
        var gui = menu.AddComponent<MainMenuGUI>();
        gui.mainMenuCanvas = Make("MainMenuCanvas", menu);
        gui.bestLengthText = Label("BestLength", gui.mainMenuCanvas);
        gui.lastLengthText = Label("LastLength", gui.mainMenuCanvas);
        gui.coinsText = Label("Coins", gui.mainMenuCanvas);
        // The input field's textComponent is a Text on its own child object.
        gui.nameInput = Make("NameInput", gui.mainMenuCanvas).AddComponent<InputField>();
        gui.nameInput.textComponent = Label("Name", gui.nameInput.gameObject);
        gui.removeAdsObject = Make("RemoveAds", gui.mainMenuCanvas);
        gui.truckObj = Make("Truck", menu);
        // These panels start inactive, so their scripts, such as TruckSelection's, get Awake only
        // at the next Engine.Frame after they are activated.
        gui.settingsCanvas = Make("Settings", menu, false);
        gui.rewardedVideoStartBiggerDialog = Make("BiggerTruckDialog", menu, false);
        gui.loadingScreen = Make("LoadingScreen", menu, false);
        Make("Loading", gui.loadingScreen);
        gui.multiplayerLoadingText = Label("MultiplayerLoading", gui.loadingScreen);
        gui.vehicleSelection = Make("VehicleSelection", menu, false);
        gui.vehicleSelection.AddComponent<TruckSelection>().coinsText = Label("TruckCoins", gui.vehicleSelection);

        var photon = Make("PhotonGameManager").AddComponent<PhotonGameManager>();
        photon.internetDisconnectedCanvas = Make("InternetDisconnected", photon.gameObject, false);
        Make("GSSInAppPurchases").AddComponent<GSSInAppPurchases>().SKUS = new[]
        {
            new GSSInAppPurchases.SKU { ID = "remove_ads" },
            new GSSInAppPurchases.SKU { ID = "unlock_all_trucks" }
        };
        // ConsoliAds creates its adIDList in a field initializer, so it can be written right after
        // AddComponent.
        Make("ConsoliAds").AddComponent<ConsoliAds>().adIDList.gpApplovinID = "-1";
    }

    static void Game()
    {
        SceneLoader();

        var ground = Make("Ground");
        // The ground's bounds size is set directly to 500 by 500 here, and GameBounds points at
        // this Renderer.
        ground.transform.localScale = new Vector3(10, 1, 10);
        var bounds = ground.AddComponent<Renderer>();
        bounds.bounds.size = new Vector3(500, 0, 500);
        Make("PhotonGameManager").AddComponent<PhotonGameManager>().GameBounds = bounds;
        Make("Population").AddComponent<Population>().spawnCircleLenght = 50;

        // The player starts at the origin, and the enemy starts 5 units off on both x and z.
        var player = Snake("Player", true);
        Snake("Enemy", false).transform.position = new Vector3(5, 0, 5);

        var camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<SmoothFollow>();
        // The three SmoothFollow fields are non-public, so they are set by reflection; a name that
        // does not match gives a null FieldInfo and a NullReferenceException, and each value must
        // match its field's type.
        foreach (var (field, value) in new (string, object)[] { ("target", player.transform), ("rotationDamping", 2f), ("heightDamping", 2f) })
        {
            typeof(SmoothFollow).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(follow, value);
        }

        var manager = Make("PowerUpManager").AddComponent<PowerUpManager>();
        // The prefabs are listed in the enum's order: Magnet, Boost, Shield.
        manager.powerUps = new[] { PowerUp(PowerUpType.Magnet), PowerUp(PowerUpType.Boost), PowerUp(PowerUpType.Shield) };
        // Each timer is an inactive root with an Image child named Bar, whose fill amount Host's
        // show prints once the timer is active.
        manager.magnetTimer = Timer("MagnetTimer");
        manager.boostTimer = Timer("BoostTimer");
        manager.shieldTimer = Timer("ShieldTimer");
    }

    static GameObject Snake(string name, bool isPlayer)
    {
        var head = Make(name);
        head.AddComponent<SphereCollider>();
        var snake = head.AddComponent<SnakeHead>();
        snake.IsPlayer = isPlayer;
        snake.aimodule = Make("AI", head);
        // The AI child carries a second sphere of radius 15 beside the head's own collider, and
        // the three roof markers start hidden.
        snake.aimodule.AddComponent<SphereCollider>().radius = 15;
        snake.magnetOnRoof = Make("MagnetOnRoof", head, false);
        snake.boosterOnRoof = Make("BoosterOnRoof", head, false);
        snake.shieldOnRoof = Make("ShieldOnRoof", head, false);
        return head;
    }

    static GameObject PowerUp(PowerUpType type)
    {
        // For Magnet the name is "MagnetPowerUp". The Visual child is inactive in the hierarchy
        // under the asset, but Instantiate copies it into a non-asset clone, where it is active.
        var prefab = Engine.Prefab(type + "PowerUp");
        prefab.AddComponent<PowerUp>().powerUpType = type;
        Make("Visual", prefab);
        return prefab;
    }

    static GameObject Timer(string name)
    {
        var timer = Make(name, null, false);
        Make("Bar", timer).AddComponent<Image>();
        return timer;
    }
}
