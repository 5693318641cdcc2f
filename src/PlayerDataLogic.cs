/*
 * Keeps one persistent PlayerData record and moves it to and from the game's manager singletons.
 * BuildGameDataFromPlayerData pushes each stored field out into ResourcesManager, AudioManager,
 * GameLogicManager, RechargeTimeManager, VehiclesManager and TracksManager.
 * BuildPlayerDataFromGameData pulls the same fields back. Save always pulls first and then hands
 * the refreshed record to IdentityManager. Because of this, edits made directly to playerData
 * between saves are overwritten, so gameplay code changes the managers and calls Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDataLogic : Singleton<PlayerDataLogic>
{
    /// <summary>
    /// Flat record holding everything Save writes; each field mirrors one value kept by a manager
    /// singleton, as paired up in the two Build methods.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public string playerName;
        public int coins;
        public int energy;
        public int maxEnergy;
        public int upgradePoints;
        public int currentChampionshipTrack;
        public int selectedVehicleIndex;
        public bool audioFX;
        public bool audioMusic;
        public bool championshipOrFastRaceMode;
        public bool touchOrTilt;
        public bool noAds;
        /// <summary>
        /// Clock value in milliseconds that RechargeTimeManager subtracts from the current time to
        /// get elapsed time; the two accumulators below hold its refill progress.
        /// </summary>
        public double lastTimeChecked;
        public double energyAccumulator;
        public double dailyRewardAccumulator;
        public List<VehicleStats> vehiclesStats;
        public List<TrackStats> trackStats;

        /// <summary>
        /// Defaults for a profile with no saved data: 1000 coins and 1000 upgrade points, energy
        /// full at 10 of 10, both audio channels on, championship mode and touch controls selected,
        /// no-ads off, and empty stat lists.
        /// </summary>
        public PlayerData()
        {
            playerName = "You";
            coins = 1000;
            energy = 10;
            maxEnergy = 10;
            upgradePoints = 1000;
            currentChampionshipTrack = 0;
            selectedVehicleIndex = 0;

            audioFX = true;
            audioMusic = true;

            championshipOrFastRaceMode = true;
            touchOrTilt = true;
            noAds = false;

            // Stamped with the current time so a new profile starts with almost no elapsed
            // recharge time rather than a delta measured from the epoch.
            lastTimeChecked = PriledexUtils.CalculateEpochMillis(DateTime.UtcNow);
            energyAccumulator = 0;
            dailyRewardAccumulator = 0;

            vehiclesStats = new List<VehicleStats>();
            trackStats = new List<TrackStats>();
        }
    }

    /// <summary>
    /// The one record shared by both Build methods and Save; Awake replaces it with fresh defaults.
    /// </summary>
    [SerializeField] public PlayerData playerData;

    /// <summary>
    /// Keeps this object across scene loads; a second copy found at startup has its game object
    /// destroyed.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
        // Starts from defaults; BuildGameDataFromPlayerData is what makes whatever playerData
        // holds visible to the managers.
        playerData = new PlayerData();
    }

    void Update()
    {
    }

    /// <summary>
    /// Copies each stored field into its manager. Stored energy is written to the OverdoseEnergy
    /// property, while BuildPlayerDataFromGameData reads it back from Energy. The two stat lists
    /// are handed to SetVehiclesStats and SetTrackStats.
    /// </summary>
    public void BuildGameDataFromPlayerData()
    {
        Singleton<ResourcesManager>.Instance.Coins = playerData.coins;
        Singleton<ResourcesManager>.Instance.OverdoseEnergy = playerData.energy;
        Singleton<ResourcesManager>.Instance.MaxEnergy = playerData.maxEnergy;
        Singleton<ResourcesManager>.Instance.XPPoints = playerData.upgradePoints;

        Singleton<AudioManager>.Instance.AudioFX = playerData.audioFX;
        Singleton<AudioManager>.Instance.AudioMusic = playerData.audioMusic;

        Singleton<GameLogicManager>.Instance.playerName = playerData.playerName;
        Singleton<GameLogicManager>.Instance.championshipOrFastRaceMode = playerData.championshipOrFastRaceMode;
        Singleton<GameLogicManager>.Instance.TouchOrTilt = playerData.touchOrTilt;
        Singleton<GameLogicManager>.Instance.CurrentChampionshipTrack = playerData.currentChampionshipTrack;
        Singleton<GameLogicManager>.Instance.SelectedVehicleIndex = playerData.selectedVehicleIndex;
        Singleton<GameLogicManager>.Instance.NoAds = playerData.noAds;

        // Restoring the saved clock lets RechargeTimeManager's next Update measure the time since
        // that save, so energy and the daily reward advance for the time away.
        Singleton<RechargeTimeManager>.Instance.lastTimeChecked = playerData.lastTimeChecked;
        Singleton<RechargeTimeManager>.Instance.energyAccumulator = playerData.energyAccumulator;
        Singleton<RechargeTimeManager>.Instance.dailyRewardAccumulator = playerData.dailyRewardAccumulator;

        Singleton<VehiclesManager>.Instance.SetVehiclesStats(playerData.vehiclesStats);
        Singleton<TracksManager>.Instance.SetTrackStats(playerData.trackStats);
    }

    /// <summary>
    /// Inverse of BuildGameDataFromPlayerData: reads every manager value back into playerData,
    /// replacing the stat lists with whatever GetVehicleStats and GetTrackStats return.
    /// </summary>
    public void BuildPlayerDataFromGameData()
    {
        playerData.coins = Singleton<ResourcesManager>.Instance.Coins;
        playerData.energy = Singleton<ResourcesManager>.Instance.Energy;
        playerData.maxEnergy = Singleton<ResourcesManager>.Instance.MaxEnergy;
        playerData.upgradePoints = Singleton<ResourcesManager>.Instance.XPPoints;

        playerData.audioFX = Singleton<AudioManager>.Instance.AudioFX;
        playerData.audioMusic = Singleton<AudioManager>.Instance.AudioMusic;

        playerData.playerName = Singleton<GameLogicManager>.Instance.playerName;
        playerData.championshipOrFastRaceMode = Singleton<GameLogicManager>.Instance.championshipOrFastRaceMode;
        playerData.touchOrTilt = Singleton<GameLogicManager>.Instance.TouchOrTilt;
        playerData.currentChampionshipTrack = Singleton<GameLogicManager>.Instance.CurrentChampionshipTrack;
        playerData.selectedVehicleIndex = Singleton<GameLogicManager>.Instance.SelectedVehicleIndex;
        playerData.noAds = Singleton<GameLogicManager>.Instance.NoAds;

        playerData.lastTimeChecked = Singleton<RechargeTimeManager>.Instance.lastTimeChecked;
        playerData.energyAccumulator = Singleton<RechargeTimeManager>.Instance.energyAccumulator;
        playerData.dailyRewardAccumulator = Singleton<RechargeTimeManager>.Instance.dailyRewardAccumulator;

        playerData.vehiclesStats = Singleton<VehiclesManager>.Instance.GetVehicleStats();
        playerData.trackStats = Singleton<TracksManager>.Instance.GetTrackStats();
    }

    public void Save()
    {
        // The pull must come first; without it the stored record would still hold the values from
        // the previous save.
        BuildPlayerDataFromGameData();
        Singleton<IberianSystem.IdentityManager>.Instance.Save<PlayerData>(playerData);
    }
}
