using UnityEngine;

/// <summary>
/// Holds the player's game settings and the flags that the panels and timers share.
/// </summary>
public class GameLogicManager : Singleton<GameLogicManager>
{
    public string playerName;
    public bool championshipOrFastRaceMode;
    public bool classification;
    public bool dailyRewardAble;
    public bool showRateMe;

    public bool TouchOrTilt { get; set; }
    public int CurrentChampionshipTrack { get; set; }
    public int SelectedVehicleIndex { get; set; }
    public bool NoAds { get; set; }

    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
