/*
 * Fills in the end-of-race panel from the player's finishing rank and drives the post-race
 * buttons. Awake finds the Player-tagged object's Statistics, treats ranks 1 to 3 as a victory,
 * and builds the reward text by substituting placeholders in translated templates with the
 * currency of raceRewards[rank - 1]. Next and Restart both charge one energy through
 * ResourcesManager before handing over to DefaultRaceUI, and open the out-of-energy panel instead
 * when the charge fails.
 */
using UnityEngine;
using UnityEngine.UI;
using RGSK;
using UnityEngine.SceneManagement;

public class RaceRewardPanel : Panel {

    public Text raceResult;

    public Text rewardText;

    public GameObject nextRaceButton;

    DriftPointController driftpointcontroller;
    Statistics player;

    void Awake() {
        if (!driftpointcontroller && GameObject.FindGameObjectWithTag("Player")) {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Statistics>();

            if (player && player.GetComponent<DriftPointController>()) {
                driftpointcontroller = player.GetComponent<DriftPointController>();
            }
        }
        // Rank is 1-based, so rank 1 reads raceRewards[0] and rank 3 reads raceRewards[2].
        if (player.rank <= 3) {
            raceResult.text = LanguageManager.GetTranslatedText("Victory");
            // When tracksUnlocked holds text, the second template also receives that text in its
            // {1} placeholder.
            if (DefaultRaceManager.instance.tracksUnlocked != string.Empty)
            {
                rewardText.text = LanguageManager.GetTranslatedText("RaceReward2");
                rewardText.text = rewardText.text.Replace("{0}", DefaultRaceManager.instance.raceRewards[player.rank - 1].currency.ToString());
                rewardText.text = rewardText.text.Replace("{1}", DefaultRaceManager.instance.tracksUnlocked);
            }
            else
            {
                rewardText.text = LanguageManager.GetTranslatedText("RaceReward1");
                rewardText.text = rewardText.text.Replace("{0}", DefaultRaceManager.instance.raceRewards[player.rank - 1].currency.ToString());
            }

            // Outside championship or fast-race mode, Next is offered only if the track after this
            // scene is unlocked; GetNextTrack wraps to the first track after the last one.
            if (!GameLogicManager.Instance.championshipOrFastRaceMode)
            {
                if (TracksManager.Instance.GetNextTrack(SceneManager.GetActiveScene().name).stats.unlocked)
                {
                    nextRaceButton.SetActive(true);
                }
                else
                {
                    nextRaceButton.SetActive(false);
                }
            }
            else
            {
                nextRaceButton.SetActive(true);
            }
        }
        else {
            nextRaceButton.SetActive(false);
            raceResult.text = LanguageManager.GetTranslatedText("Loss");
            rewardText.text = LanguageManager.GetTranslatedText("RaceReward1");
            rewardText.text = rewardText.text.Replace("{0}", DefaultRaceManager.instance.raceRewards[player.rank-1].currency.ToString());
        }
    }
    public void Exit() {
        DefaultRaceUI.Instance.Exit();
    }
    public void Restart() {
        // SpendEnergy deducts only when at least one energy is available, so a failed charge
        // leaves energy unchanged.
        if(ResourcesManager.Instance.SpendEnergy(1))
        {
            GameLogicManager.Instance.classification = true;
            DefaultRaceUI.Instance.Restart();
        }
        else
        {
            OpenPanel(typeof(WithOutEnergyPanel), false);
        }
    }
    public void Next() {
        if (ResourcesManager.Instance.SpendEnergy(1))
        {
            GameLogicManager.Instance.classification = true;
            DefaultRaceUI.Instance.Next();
        }
        else
        {
            OpenPanel(typeof(WithOutEnergyPanel), false);
        }
    }
}
