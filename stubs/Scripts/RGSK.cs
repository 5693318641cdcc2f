// Stand-in for the race kit, which can't be had here: no racing. The countdown hides the starting
// grid, and the race then ends at once with the ranks that the scene holds and opens the reward panel.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RGSK
{
    [Serializable]
    public class RacerDetails
    {
        public string racerName;
        public string vehicleName;
    }

    public class Statistics : MonoBehaviour
    {
        public int rank;
        public RacerDetails racerDetails = new RacerDetails();
    }

    public class DriftPointController : MonoBehaviour
    {
    }

    [Serializable]
    public class RacerRank
    {
        public GameObject racer;
    }

    public class RankManager : Singleton<RankManager>
    {
        public int totalRacers;
        public List<RacerRank> racerRanks = new List<RacerRank>();

        /// <summary>
        /// Keeps the racers ordered by rank.
        /// </summary>
        void Update()
        {
            racerRanks.Sort((a, b) => a.racer.GetComponent<Statistics>().rank.CompareTo(b.racer.GetComponent<Statistics>().rank));
            totalRacers = racerRanks.Count;
        }
    }

    [Serializable]
    public class RaceReward
    {
        public int currency;
    }

    public class DefaultRaceManager : MonoBehaviour
    {
        public static DefaultRaceManager instance;

        public string tracksUnlocked = string.Empty;
        /// <summary>
        /// One reward for each finishing position.
        /// </summary>
        public List<RaceReward> raceRewards = new List<RaceReward>();

        void Awake()
        {
            instance = this;
        }
    }

    public class DefaultRaceUI : Singleton<DefaultRaceUI>
    {
        public GameObject startingGrid;
        public GameObject raceRewardPanel;

        public void StartCountDown(float time)
        {
            startingGrid.SetActive(false);
            StartCoroutine(CountDown(time));
        }

        private IEnumerator CountDown(float time)
        {
            yield return new WaitForSeconds(time);
            raceRewardPanel.SetActive(true);
        }

        public void Restart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void Next()
        {
            SceneManager.LoadScene(TracksManager.Instance.GetNextTrack(SceneManager.GetActiveScene().name).staticData.sceneName);
        }

        public void Exit()
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    // The vehicle components that the garage looks up by name on a vehicle prefab.
    public class Car_Controller : MonoBehaviour
    {
    }

    public class Motorbike_Controller : MonoBehaviour
    {
    }

    public class PlayerControl : MonoBehaviour
    {
    }

    public class ProgressTracker : MonoBehaviour
    {
    }
}
