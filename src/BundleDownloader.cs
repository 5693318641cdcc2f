/*
 * Downloads the full definition of every vehicle known to VehiclesManager one at a time, and shows
 * the progress in a text label. LoadingCoroutine requests each vehicle and then waits for
 * VehiclesManager's success or fail event, whose handlers here clear waitingRetrieval and set
 * fail. A failed vehicle is requested again until it succeeds. Loading runs alongside it and
 * redraws the label from percentage and isDone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BundleDownloader : Singleton<BundleDownloader>
{
    [SerializeField]
    public Text loadingText;

    public event System.Action OnLoadFail = delegate { };
    public event System.Action OnLoadSuccess = delegate { };

    private List<int> loadedIdentifiers = null;
    private bool waitingRetrieval = false;
    private bool fail = false;

    /// <summary>
    /// Fraction of vehicles finished, from 0 to 1. Percentage rounds it to whole-number text: 2 of
    /// 3 done gives 0.667 and "67%".
    /// </summary>
    private float percentage = 0f;

    public bool IsDone { get { return isDone; } }

    public string Percentage
    {
        get
        {
            return string.Format("{0:0}%", percentage * 100f);
        }
    }

    public bool IsFail { get { return fail; } }

    private bool isDone;

    void Awake()
    {
        // Subscribed in Awake so the handlers are in place before Start begins the first
        // retrieval, and removed again in OnDestroy.
        Singleton<VehiclesManager>.Instance.OnVehicleDefinitionDownloadFail += OnVehicleDownloadFail;
        Singleton<VehiclesManager>.Instance.OnVehicleDefinitionDownloadSuccess += OnVehicleDownloadSuccess;
    }

    public void Start()
    {
        StartLoad();
        StartCoroutine(Loading());
    }

    public void Update()
    {
    }

    void OnDestroy()
    {
        base.OnDestroy();
        Singleton<VehiclesManager>.Instance.OnVehicleDefinitionDownloadFail -= OnVehicleDownloadFail;
        Singleton<VehiclesManager>.Instance.OnVehicleDefinitionDownloadSuccess -= OnVehicleDownloadSuccess;
    }

    public void StartLoad()
    {
        // Cleared before the coroutine starts so that Loading keeps animating until this run
        // reports success.
        isDone = false;
        StartCoroutine(LoadingCoroutine());
    }

    private void OnVehicleDownloadFail(string errorMessage)
    {
        Debug.Log(errorMessage);
        fail = true;
        waitingRetrieval = false;
    }
    
    /// <summary>
    /// The identifier is not compared with the vehicle being waited on, so any success event ends
    /// the current wait.
    /// </summary>
    private void OnVehicleDownloadSuccess(int identifier)
    {
        waitingRetrieval = false;
    }

    public IEnumerator LoadingCoroutine()
    {
        fail = false;

        // Waits one frame before reading the vehicle list. With an empty list the loop is skipped,
        // percentage stays 0 and success is reported at once.
        yield return null;
        IList<Vehicle> vehicleList = Singleton<VehiclesManager>.Instance.GetAllVehicles();
        int itemCounter = 0;
        int totalItems = vehicleList.Count;

        foreach (Vehicle vehicle in vehicleList)
        {
            waitingRetrieval = true;
            Singleton<VehiclesManager>.Instance.RetrieveFullVehicle(vehicle);

            while (waitingRetrieval)
            {
                yield return null;
            }

            // A failed vehicle is requested again with no limit, and OnLoadFail is raised once per
            // failure. The loop ends only after a retrieval finishes without the fail handler
            // running.
            while (fail)
            {
                OnLoadFail();
                fail = false;
                waitingRetrieval = true;

                Singleton<VehiclesManager>.Instance.RetrieveFullVehicle(vehicle);
                while (waitingRetrieval)
                {
                    yield return null;
                }
            }

            itemCounter++;
            // Counts a vehicle only after it has succeeded, so with 4 vehicles the third success
            // sets 0.75.
            percentage = (float)itemCounter / totalItems;
        }

        OnLoadSuccess();
        isDone = true;
    }

    public IEnumerator Loading()
    {
        // The translated text is used as a format string, with {0} taking the percentage and {1}
        // the trailing dots.
        string loadingTextAux = LanguageManager.GetTranslatedText("Downloading");

        // IsDone is checked only once per two-second cycle of four dot frames, so the final text
        // can appear up to two seconds after loading ends.
        while (!IsDone)
        {
            loadingText.text = string.Format(loadingTextAux, Percentage, string.Empty);
            yield return new WaitForSeconds(0.5f);

            loadingText.text = string.Format(loadingTextAux, Percentage, ".");
            yield return new WaitForSeconds(0.5f);

            loadingText.text = string.Format(loadingTextAux, Percentage, "..");
            yield return new WaitForSeconds(0.5f);

            loadingText.text = string.Format(loadingTextAux, Percentage, "...");
            yield return new WaitForSeconds(0.5f);
        }

        // Writes "100%" directly instead of reading Percentage, which would still show 0% when the
        // vehicle list was empty.
        loadingText.text = string.Format(loadingTextAux, "100%", string.Empty);
    }
}
