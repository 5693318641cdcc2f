/*
 * Race-start grid that lists each racer's position, name and vehicle from RankManager. OnEnable
 * blanks the rows, and Update refills them every frame so the grid follows rank changes. Exit and
 * StartCountDown forward to DefaultRaceUI.
 */
using System.Collections.Generic;
using RGSK;
using UnityEngine.UI;

public class StartingGridPanel : Panel
{
    [System.Serializable]
    public class RacerInfoUI
    {
        public Text position;
        public Text name;
        public Text vehicleName;
        public Text bestLapTime;
        public Text totalTime;
    }

    public List<RacerInfoUI> startingGrid = new List<RacerInfoUI>();


    public void OnEnable()
    {
        ClearUI();
    }

    public void Update()
    {
        ShowStartingGrid();
    }

    /// <summary>
    /// Clears only the first three fields of each row; bestLapTime and totalTime are not touched in
    /// this panel.
    /// </summary>
    public override void ClearUI()
    {
        if (startingGrid.Count > 0)
        {
            for (int i = 0; i < startingGrid.Count; i++)
            {
                startingGrid[i].position.text = string.Empty;
                startingGrid[i].name.text = string.Empty;
                startingGrid[i].vehicleName.text = string.Empty;
            }
        }
    }

    void ShowStartingGrid()
    {
        if (startingGrid.Count > 0)
        {
            // Row i shows racerRanks[i], so startingGrid needs at least totalRacers rows, or the
            // indexing throws.
            for (int i = 0; i < RankManager.Instance.totalRacers; i++)
            {
                Statistics statistics = RankManager.Instance.racerRanks[i].racer.GetComponent<Statistics>();

                // A racer without Statistics ends the whole refresh for this frame and leaves the
                // later rows unchanged.
                if (statistics == null) { return; }

                //update position
                if (startingGrid[i].position)
                {
                    startingGrid[i].position.text = statistics.rank.ToString();
                }

                //update name
                if (startingGrid[i].name)
                {
                    startingGrid[i].name.text = statistics.racerDetails.racerName;
                }

                //update vehicle name
                if (startingGrid[i].vehicleName)
                {
                    startingGrid[i].vehicleName.text = statistics.racerDetails.vehicleName;
                }
            }
        }
    }

    public void Exit()
    {
        DefaultRaceUI.Instance.Exit();
    }

    public void StartCountDown(float time)
    {
        DefaultRaceUI.Instance.StartCountDown(time);
    }
}
