/*
 * Builds a rotating display copy of every vehicle under this object and shows one at a time by
 * index. Init reads each prefab from the VehicleDefinition that VehiclesManager fills in after a
 * bundle load, strips or unwraps it for display, puts it on the Bike layer with a SelfRotate at
 * 50, and appends it to garageVehicles, so the list follows the order of VehiclesManager.vehicles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowCaseVehicles : MonoBehaviour {

    public GameObject peana;
    public bool initiated = false;
    public List<GameObject> garageVehicles = new List<GameObject>();


    public void Init() {
        foreach (Vehicle item in VehiclesManager.Instance.vehicles)
        {
            GameObject go;
            // Motorbike prefabs are taken apart: the first child becomes the display object,
            // centred at the local origin, with a peana instance parented under it.
            if (item.staticData.VehicleDefinition.prefab.GetComponent("Motorbike_Controller"))
            {
                GameObject parent = Instantiate(item.staticData.VehicleDefinition.prefab);

                go = parent.transform.GetChild(0).gameObject;            
                // Detaching before Destroy keeps the child alive when the wrapper is destroyed.
                parent.transform.DetachChildren();
                Destroy(parent);
                go.transform.parent = gameObject.transform;

                foreach (var meshRenderer in go.transform.GetComponentsInChildren<MeshRenderer>())
                {
                    meshRenderer.gameObject.layer = LayerMask.NameToLayer("Bike");
                }

                go.transform.localPosition = Vector3.zero;
                Instantiate(peana, go.transform);
            }
            else
            {
                //Save instance of car
                go = Instantiate(item.staticData.VehicleDefinition.prefab);
                // Car copies sit 4.2 units along local z and lose their Rigidbody, controller,
                // player-control and progress-tracking components.
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = new Vector3(0.0f, 0.0f, 4.2f);
                //delete componen in the instance of car
                Destroy(go.GetComponent("Rigidbody"));
                Destroy(go.GetComponent("Car_Controller"));
                Destroy(go.GetComponent("PlayerControl"));
                Destroy(go.GetComponent("ProgressTracker"));

                foreach (var meshRenderer in go.transform.GetComponentsInChildren<MeshRenderer>())
                {
                    meshRenderer.gameObject.layer = LayerMask.NameToLayer("Bike");
                }
            }

            go.layer = LayerMask.NameToLayer("Bike");
            go.AddComponent<SelfRotate>();
            go.GetComponent<SelfRotate>().speed = 50f;

            garageVehicles.Add(go);
        }
        initiated = true;      
    }
    public void ShowSelectedVehicle(int value)
    {
        foreach (GameObject item in garageVehicles)
        {
            item.SetActive(false);
        }
        // value indexes garageVehicles, so it must be a valid index in the order of
        // VehiclesManager.vehicles.
        garageVehicles[value].SetActive(true);
    }
}
