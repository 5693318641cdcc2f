using System.Collections;
using IberianSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, placed in the first scene and kept across scenes. It restores saved progress, opens
/// the main menu once every vehicle definition is loaded, and fills the garage showcase each time a
/// main menu is loaded.
/// </summary>
public class GameStart : MonoBehaviour
{
    private bool vehiclesLoaded = false;
    private ShowCaseVehicles showCase;

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        // Without saved data the defaults of PlayerData stay.
        PlayerDataLogic.PlayerData saved = Singleton<IdentityManager>.Instance.Load<PlayerDataLogic.PlayerData>();
        if (saved != null)
        {
            Singleton<PlayerDataLogic>.Instance.playerData = saved;
        }

        Singleton<BundleDownloader>.Instance.OnLoadSuccess += OnLoadSuccess;
        StartCoroutine(ApplyPlayerData());
    }

    /// <summary>
    /// Waits a frame, since VehiclesManager builds its dictionary in Start.
    /// </summary>
    private IEnumerator ApplyPlayerData()
    {
        yield return null;
        Singleton<PlayerDataLogic>.Instance.BuildGameDataFromPlayerData();
    }

    private void OnLoadSuccess()
    {
        vehiclesLoaded = true;
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Looks for a showcase only while the one filled last is gone with its scene.
    /// </summary>
    void Update()
    {
        if (!vehiclesLoaded || showCase)
        {
            return;
        }

        showCase = FindObjectOfType<ShowCaseVehicles>();
        if (showCase)
        {
            showCase.Init();
            showCase.ShowSelectedVehicle(Singleton<GameLogicManager>.Instance.SelectedVehicleIndex);
        }
    }
}
