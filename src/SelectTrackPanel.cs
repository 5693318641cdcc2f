/*
 * Track selection screen that shows one track's name, image and best time, lets the player step
 * through tracks in fast-race mode, and starts the race. OnEnable picks the starting index from
 * the game mode and draws it. The arrow buttons go through the wrapping SelectedTrackIndex
 * property, which redraws on every set. GoToRace spends one energy, saves and loads the track's
 * scene, or opens WithOutEnergyPanel when the energy cannot be spent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectTrackPanel : Panel
{
    public Text nameTrack;
    public Text record;
    public Image trackImage;
    public Image lockImage;
    public Button raceButton;
    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject lockPanel;

    /// <summary>
    /// Index into TracksManager.tracks; UpdateTrackUI reads it directly, so it must be in range
    /// before that method runs.
    /// </summary>
    private int selectedTrackIndex;

    int SelectedTrackIndex
    {
        get { return selectedTrackIndex; }
        set
        {
            // Wraps around both ends. With 5 tracks, stepping left from 0 gives -1, which becomes
            // 4; stepping right from 4 gives 5, which becomes 0.
            if (value < 0)
                selectedTrackIndex = Singleton<TracksManager>.Instance.tracks.Count - 1;
            else if (value > Singleton<TracksManager>.Instance.tracks.Count - 1)
                selectedTrackIndex = 0;
            else
                selectedTrackIndex = value;

            UpdateTrackUI();
        }
    }

    public void OnEnable()
    {
        Singleton<AdsManager>.Instance.ShowBanner();

        // Fast-race mode starts at the first track with the arrows shown. Championship mode fixes
        // the panel on the current championship track and hides the arrows.
        if (!Singleton<GameLogicManager>.Instance.championshipOrFastRaceMode)
        {
            selectedTrackIndex = 0;
            leftButton.SetActive(true);
            rightButton.SetActive(true);
        }
        else
        {
            // Assigned through the field, not the property, so this value is not wrapped and must
            // already be a valid track index.
            selectedTrackIndex = Singleton<GameLogicManager>.Instance.CurrentChampionshipTrack;
            leftButton.SetActive(false);
            rightButton.SetActive(false);
        }

        UpdateTrackUI();
    }

    public void UpdateTrackUI()
    {
        nameTrack.text = Singleton<TracksManager>.Instance.tracks[selectedTrackIndex].staticData.trackName;
        trackImage.sprite = Singleton<TracksManager>.Instance.tracks[selectedTrackIndex].staticData.image;
        record.text = "Record: " + PriledexUtils.FormatTime(Singleton<TracksManager>.Instance.tracks[selectedTrackIndex].stats.bestTimeFloat);

        // Track locks apply only in fast-race mode; in championship mode this method always
        // enables the race button.
        if (!Singleton<GameLogicManager>.Instance.championshipOrFastRaceMode)
        {
            if (Singleton<TracksManager>.Instance.tracks[selectedTrackIndex].stats.unlocked)
            {
                lockImage.gameObject.SetActive(false);
                raceButton.interactable = true;
                lockPanel.SetActive(false);
            }
            else
            {
                lockImage.gameObject.SetActive(true);
                raceButton.interactable = false;
                lockPanel.SetActive(true);
            }
        }
        else
        {
            lockImage.gameObject.SetActive(false);
            raceButton.interactable = true;
            lockPanel.SetActive(false);
        }
    }

    public void GoToRace()
    {
        if (Singleton<GameLogicManager>.Instance.championshipOrFastRaceMode)
        {
            Singleton<GameLogicManager>.Instance.classification = true;
        }

        // Energy is spent before the scene loads, and the save that follows records the reduced
        // amount.
        if (Singleton<ResourcesManager>.Instance.SpendEnergy(1))
        {
            Debug.Log("Spent 1 energy to race");

            Singleton<PlayerDataLogic>.Instance.Save();
            Singleton<AdsManager>.Instance.HideBanner();
            SceneManager.LoadScene(Singleton<TracksManager>.Instance.tracks[selectedTrackIndex].staticData.sceneName);
        }
        else
        {
            OpenPanel(typeof(WithOutEnergyPanel));
        }
    }



    public void LeftTrack()
    {
        SelectedTrackIndex--;
    }


    public void RightTrack()
    {
        SelectedTrackIndex++;
    }
}
