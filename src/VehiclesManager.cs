using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions.Tuple;

/// This class is responsible to load the data scriptable object associated
/// to the selected vehicle
[Serializable]
public class Vehicle
{
    public VehicleStaticData staticData;
    [SerializeField]
    public VehicleStats stats;
}

/// Class that represents the vehicle itself. Inherit from scriptable object
[Serializable]
public class VehicleDefinition : ScriptableObject
{
    /// The game object prefab that represents the vehicle
    public GameObject prefab;

    /// List of skin textures
    public List<Texture> textures;

    /// Material description
    public Material material;

}

/// Static catalogue data of a vehicle: name, price, base specs
/// and the location of its definition bundle
public class VehicleStaticData : ScriptableObject
{
    [Header("ID")]
    public int ID;

    [Header("Details")]
    public string vehicleName;
    public int price;

    [Header("SpecsLVL")]
    [Range(0, 7)]
    public int potency;
    [Header("SpecsLVL")]
    [Range(0, 7)]
    public int acceleration;
    [Header("SpecsLVL")]
    [Range(0, 7)]
    public int handling;
    [Header("SpecsLVL")]
    [Range(0, 7)]
    public int braking;

    public VehicleResourcePath definitionPath;

    private VehicleDefinition definition;

    public VehicleDefinition VehicleDefinition
    {
        get
        {
            return definition;
        }
        internal set
        {
            definition = value;
        }
    }
}

/// This class store the progression of the car
[Serializable]
public class VehicleStats {

    [Header("ID")]
    public int ID;

    public bool unlocked;

    // There is a range of 0 to 3 because 
    // each level its equivalent to a part
    // that is modified 
    [Header("SpecsLVL")]
    [Range(0, 3)]
    public int potencyLVL;
    [Header("SpecsLVL")]
    [Range(0, 3)]
    public int accelerationLVL;
    [Header("SpecsLVL")]
    [Range(0, 3)]
    public int handlingLVL;
    [Header("SpecsLVL")]
    [Range(0, 3)]
    public int brakingLVL;
}

/// This class is responsible for loading the definition
/// of the vehicle model, containing the geometry and textures
/// apply in the current scene, the rest of the metadata are
/// saved in the scriptable object
/// @see VehiclesManager::RetrieveFullVehicle
public class VehiclesManager: Singleton<VehiclesManager>
{
    
    [SerializeField]
    public List<Vehicle> vehicles = new List<Vehicle>();

    public event Action<String> OnVehicleDefinitionDownloadFail = delegate {};
    public event Action<int> OnVehicleDefinitionDownloadSuccess = delegate {};

    private Dictionary<int, Vehicle> vehiclesDictionary = new Dictionary<int, Vehicle>();

    /// <summary>
    /// Each entry pairs a vehicle's staticData.ID with the request id returned by
    /// DynamicAssetManager.
    /// </summary>
    private List<Tuple<int,int>> pendingRequests = new List<Tuple<int,int>>();

    public void Awake()
    {
        if (VehiclesManager.Instance != null && VehiclesManager.Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // The asset manager raises these events for all of its requests. The handlers ignore ids
        // not in pendingRequests.
        DynamicAssetManager.Instance.OnAssetLoadError += OnDynamicAssetLoadError;
        DynamicAssetManager.Instance.OnAssetLoadSuccess += OnDynamicAssetLoadSuccess;

        DontDestroyOnLoad(gameObject);

    }

    void Start() {
        foreach (var item in vehicles)
        {
            // Built in Start, not Awake, so SetVehiclesStats called before Start matches nothing
            // and drops every entry. A duplicate stats.ID throws ArgumentException.
            vehiclesDictionary.Add(item.stats.ID, item);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void SetVehiclesStats(List<VehicleStats> vehiclesStats) {
        if (vehiclesStats == null)
            return;

        foreach (VehicleStats vehicle in vehiclesStats) {
            if (vehiclesDictionary.ContainsKey(vehicle.ID)) {
                vehiclesDictionary[vehicle.ID].stats = vehicle;
            }
        }
    }

    public List<VehicleStats> GetVehicleStats()
    {
        List<VehicleStats> vehicleStats = new List<VehicleStats>();
        foreach (var item in vehicles)
        {
            vehicleStats.Add(item.stats);
        }

        return vehicleStats;
    }

    public IList<Vehicle> GetAllVehicles()
    {
        // Returns the live list, so changes made by callers affect this manager.
        return vehicles;
    }


    /// This method loads the Model Definition AssetBundle to
    /// set the vehicle Definition.
    /// The definition class contain all the information necessary for the model to work
    /// well on the scene, however some meta data are saved in the scriptable object
    /// @see VehicleDefinition
    ///<remarks>
    /// <para>
    /// RetrieveFullVehicle: This method requests the vehicle definition from the DynamicAssetManager instance,
    /// using the Android resource path of the vehicle, and remembers the request so the loaded definition
    /// can be stored in the data structure of this VehiclesManager's instance.
    /// </para>
    ///</remarks>
    public void RetrieveFullVehicle(Vehicle vehicle) {
        string downloadLocation = vehicle.staticData.definitionPath.androidResourcePath;
        
        // Loads asynchronously. The definition is stored later by OnDynamicAssetLoadSuccess.
        // Requesting the same vehicle twice queues two entries, and each is resolved on its own.
        int loadRef = DynamicAssetManager.Instance.LoadAssetFromBundleAsync<VehicleDefinition>(downloadLocation, "VehicleBundle");

        pendingRequests.Add(Tuple.Create(vehicle.staticData.ID,loadRef));
    }

    #region Private Colaborator Methods

    private void OnDynamicAssetLoadSuccess( int requestId, UnityEngine.Object asset)
    {
        if (pendingRequests.Exists(t => t.Item2 == requestId ))
        {
            // Only the first match's vehicle ID is used. All entries with this request id are then
            // removed.
            int id = pendingRequests.Find(t => t.Item2 == requestId).Item1;
            pendingRequests.RemoveAll(t => t.Item2 == requestId);
            
            // An asset that is not a VehicleDefinition throws InvalidCastException here. The
            // definition is stored before the success event, so handlers can already read it.
            ProcessVehicleDefinition(id, (VehicleDefinition)asset);
            OnVehicleDefinitionDownloadSuccess(id);
        }

    }
    
    private void OnDynamicAssetLoadError(int requestId, string message)
    {
        if (pendingRequests.Exists(t => t.Item2 == requestId ))
        {
            // The entry is dropped, so a later success for the same id is ignored. The vehicle's
            // definition stays as it was.
            pendingRequests.RemoveAll(t => t.Item2 == requestId);
            
            OnVehicleDefinitionDownloadFail(string.Format("Unable to download character definition. {0}", message));
        }
    }

    #endregion
    private void ProcessVehicleDefinition(int vehicleId, VehicleDefinition asset)
    {
        // The lookup uses the staticData.ID saved with the request, but the dictionary is keyed by
        // stats.ID. Both IDs must match, or KeyNotFoundException is thrown.
        VehiclesManager.Instance.vehiclesDictionary[vehicleId].staticData.VehicleDefinition = asset;
    }
}
