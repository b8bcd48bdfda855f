/*
 * Turns this transform toward target once each time lookat is set, then clears the flag.
 */
using UnityEngine;

public class CameraTest : MonoBehaviour {

    public bool lookat;
    public Transform target;

    void Update()
    {
        if (lookat)
        {
            transform.LookAt(target);
            lookat = false;
        }
    }
}
