// The game's scenes, built as the engine would load them from the editor's scene files. Objects are
// named after their class; panels that start hidden are inactive.
using System;
using System.IO;
using RGSK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each name here is used twice: Register registers it as a scene, and Loading gives it to the
    /// catalogue entry with the same index as that entry's sceneName. Adding a name therefore adds
    /// both a scene and a track.
    /// </summary>
    private static readonly string[] Tracks = { "Track1", "Track2", "Track3" };

    public static void Register()
    {
        // Loading must be registered because the host loads it first, and it builds the managers
        // that later scenes use.
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("MainMenu", MainMenu);
        // Every track scene is built by the same Track method, so the three scenes differ only in
        // their names.
        foreach (string track in Tracks) Engine.RegisterScene(track, Track);
    }

    private static T Add<T>(string name = null, Component parent = null) where T : Component
    {
        // The object name defaults to the class name, for example "ShopPanel". Typed lines address
        // objects by this name.
        var gameObject = new GameObject(name ?? typeof(T).Name);
        // With a null parent, the object stays at the root.
        gameObject.transform.parent = parent?.transform;
        return gameObject.AddComponent<T>();
    }

    private static T Hidden<T>(Component parent) where T : Component
    {
        T component = Add<T>(null, parent);
        // The object is deactivated only after the component is added. Panel.OpenPanel can still
        // find it, since it searches inactive objects too. Children added under it later are
        // inactive in the hierarchy until it opens.
        component.gameObject.SetActive(false);
        return component;
    }

    /// <summary>The managers with the catalogue (3 tracks, the third locked; a car and a motorbike), the label and the start.</summary>
    private static void Loading()
    {
        // Each manager sits on an object that already exists in the scene, so Singleton.Instance
        // finds it with FindObjectOfType instead of creating an empty one.
        foreach (Type manager in new[] { typeof(ResourcesManager), typeof(PlayerDataLogic), typeof(GameLogicManager), typeof(AudioManager), typeof(RechargeTimeManager), typeof(DynamicAssetManager) })
        {
            new GameObject(manager.Name).AddComponent(manager);
        }
        TracksManager tracks = Add<TracksManager>();
        // For i = 0 the entry is ID 0, "Track 1", scene "Track1", unlocked. For i = 2 it is "Track
        // 3", locked, because 2 < 2 is false.
        for (int i = 0; i < Tracks.Length; i++)
        {
            tracks.tracks.Add(new Track
            {
                staticData = new TrackStaticData { ID = i, trackName = "Track " + (i + 1), sceneName = Tracks[i], image = new Sprite() },
                stats = new TrackStats { ID = i, unlocked = i < 2, bestTimeFloat = 600 },
            });
        }
        VehiclesManager vehicles = Add<VehiclesManager>();
        // Only ID 0, the car, starts unlocked.
        vehicles.vehicles.Add(Vehicle(0, "Car", "car.json"));
        vehicles.vehicles.Add(Vehicle(1, "Motorbike", "motorbike.json"));
        // The label is a root object of its own, and the downloader writes its progress into it.
        Add<BundleDownloader>().loadingText = Add<Text>("LoadingText");
        // GameStart reaches this BundleDownloader through Singleton.Instance to wait for its
        // OnLoadSuccess, which then loads MainMenu.
        Add<GameStart>();
    }

    /// <summary>The definition bundles are placeholders shipped in Bundles/.</summary>
    private static Vehicle Vehicle(int id, string name, string bundle) => new Vehicle
    {
        staticData = new VehicleStaticData
        {
            ID = id,
            vehicleName = name,
            definitionPath = new VehicleResourcePath { androidResourcePath = new Uri(Path.Combine(AppContext.BaseDirectory, "Bundles", bundle)).AbsoluteUri },
        },
        stats = new VehicleStats { ID = id, unlocked = id == 0 },
    };

    private static void MainMenu()
    {
        // A Transform is a Component, so it can be passed as the parent to Add.
        Component canvas = new GameObject("Canvas").transform;
        // The main menu panel is the only panel active when the scene opens.
        Add<Panel>("MainMenu", canvas);

        ShopPanel shop = Hidden<ShopPanel>(canvas);
        shop.coinsUI = Add<Text>("Coins", shop);
        IAPButton[] packs = new IAPButton[3];
        for (int i = 0; i < packs.Length; i++)
        {
            // Packs get ids coins_pack_1 to coins_pack_3, and all three send failures to the same
            // handler.
            packs[i] = Add<IAPButton>("CoinsPack" + (i + 1), shop);
            packs[i].productId = "coins_pack_" + (i + 1);
            packs[i].onPurchaseFailed += shop.FailedVirtualPurchase;
        }
        // Pack i + 1 is wired to AddCoinsPack(i + 1), so the order of the array decides which
        // reward each product gives.
        packs[0].onPurchaseComplete += shop.AddCoinsPack1;
        packs[1].onPurchaseComplete += shop.AddCoinsPack2;
        packs[2].onPurchaseComplete += shop.AddCoinsPack3;
        // The restore button gets no product id and no handlers here.
        Add<IAPButton>("RestoreButton", shop);

        ConfirmPurchasePanel confirm = Hidden<ConfirmPurchasePanel>(canvas);
        confirm.titlePurchasePanel = Add<Text>("Title", confirm);
        confirm.textPurchase = Add<Text>("Text", confirm);
        // These fields take objects rather than components, hence .gameObject.
        confirm.confirmButton = Add<Button>("ConfirmButton", confirm).gameObject;
        confirm.watchVideoButton = Add<Button>("WatchVideoButton", confirm).gameObject;

        Hidden<WithOutEnergyPanel>(canvas);

        SelectTrackPanel select = Hidden<SelectTrackPanel>(canvas);
        select.nameTrack = Add<Text>("TrackName", select);
        select.record = Add<Text>("Record", select);
        select.trackImage = Add<Image>("TrackImage", select);
        select.lockImage = Add<Image>("LockImage", select);
        select.raceButton = Add<Button>("RaceButton", select);
        select.leftButton = Add<Button>("LeftButton", select).gameObject;
        select.rightButton = Add<Button>("RightButton", select).gameObject;
        select.lockPanel = Add<Image>("LockPanel", select).gameObject;

        Settings(canvas);

        Hidden<LoadingPanel>(canvas);

        // The stand is a prefab: it sits under an inactive holder, out of sight.
        ShowCaseVehicles showCase = Add<ShowCaseVehicles>();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The stand field holds the Stand object itself, not its renderer. Being under an inactive
        // holder, it is never listed on the printed screen.
        showCase.peana = Add<MeshRenderer>("Stand", prefabs.transform).gameObject;

        Add<FramerateCounter>();
    }

    /// <summary>The settings panel, hidden; the main menu and each track scene hold one.</summary>
    private static void Settings(Component canvas)
    {
        SettingsPanel settings = Hidden<SettingsPanel>(canvas);
        // Each of these four buttons shares an object with an Image, so the screen shows both its
        // colour and whether it is enabled.
        settings.musicButton = Add<Image>("MusicButton", settings).gameObject.AddComponent<Button>();
        settings.fXButton = Add<Image>("FXButton", settings).gameObject.AddComponent<Button>();
        settings.touchButton = Add<Image>("TouchButton", settings).gameObject.AddComponent<Button>();
        settings.tiltButton = Add<Image>("TiltButton", settings).gameObject.AddComponent<Button>();
        settings.connectButton = Add<Button>("ConnectButton", settings);
        // The label sits under the connect button, so it shows only when that button's object is
        // active.
        settings.connectButtonText = Add<Text>("ConnectButtonText", settings.connectButton);
        settings.changeNamePanel = Add<Image>("ChangeNamePanel", settings).gameObject;
        // The name field sits under the change-name object, which is itself under the hidden
        // settings panel.
        settings.playerName = Add<InputField>("PlayerName", settings.changeNamePanel.transform);
    }

    /// <summary>The "Player" racer and three others, the race kit, and the race panels.</summary>
    private static void Track()
    {
        RankManager ranks = Add<RankManager>();
        for (int i = 0; i < 4; i++)
        {
            // For i = 0 this gives "Player", rank 1, on a car. For i = 1 it gives "Racer2", rank
            // 2, on a motorbike. For i = 3 it gives "Racer4", rank 4, on a motorbike.
            Statistics racer = Add<Statistics>(i == 0 ? "Player" : "Racer" + (i + 1));
            racer.rank = i + 1;
            // This reads the player's name when the scene is built. If no GameLogicManager exists,
            // Instance creates one whose name is null.
            racer.racerDetails.racerName = i == 0 ? Singleton<GameLogicManager>.Instance.playerName : racer.name;
            racer.racerDetails.vehicleName = i % 2 == 0 ? "Car" : "Motorbike";
            ranks.racerRanks.Add(new RacerRank { racer = racer.gameObject });
        }
        // Entry 0 is the player because entries are added in rank order. RankManager's sort by
        // rank keeps that order, since ranks 1 to 4 already match it.
        ranks.racerRanks[0].racer.tag = "Player";
        // Only the player carries a drift controller.
        ranks.racerRanks[0].racer.AddComponent<DriftPointController>();

        DefaultRaceManager race = Add<DefaultRaceManager>();
        // Rewards follow finishing order: first place gets 400 coins and fourth gets 100.
        foreach (int coins in new[] { 400, 300, 200, 100 })
        {
            race.raceRewards.Add(new RaceReward { currency = coins });
        }

        Component canvas = new GameObject("Canvas").transform;
        // The grid has no Hidden call, so it is visible as the track opens. It keeps the class
        // name.
        StartingGridPanel grid = Add<StartingGridPanel>(null, canvas);
        for (int i = 1; i <= 4; i++)
        {
            // Row i holds the texts Position i, Name i and Vehicle i.
            grid.startingGrid.Add(new StartingGridPanel.RacerInfoUI
            {
                position = Add<Text>("Position" + i, grid),
                name = Add<Text>("Name" + i, grid),
                vehicleName = Add<Text>("Vehicle" + i, grid),
            });
        }
        // The reward panel starts hidden. The race kit's countdown activates it when the race
        // ends.
        RaceRewardPanel reward = Hidden<RaceRewardPanel>(canvas);
        reward.raceResult = Add<Text>("RaceResult", reward);
        reward.rewardText = Add<Text>("RewardText", reward);
        reward.nextRaceButton = Add<Button>("NextRaceButton", reward).gameObject;
        Hidden<WithOutEnergyPanel>(canvas);
        Settings(canvas);

        // StartCountDown hides the object linked here as startingGrid, then shows raceRewardPanel
        // after the delay. Both links must be set before the countdown is called.
        DefaultRaceUI raceUI = Add<DefaultRaceUI>();
        raceUI.startingGrid = grid.gameObject;
        raceUI.raceRewardPanel = reward.gameObject;
    }
}
