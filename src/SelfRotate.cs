/*
 * Spins the object about its local up axis at speed degrees per second; a static rotation shared
 * by all instances is saved on disable and restored on enable.
 */
using UnityEngine;

public class SelfRotate : MonoBehaviour {

    public float speed;
    private static Quaternion rotation = Quaternion.identity;

    void Start()
    {

    }

    public void OnEnable()
    {
        transform.rotation = rotation;
    }

    public void OnDisable()
    {
        rotation = transform.rotation;
    }

    void Update ()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * speed,Space.Self);
	}
}
