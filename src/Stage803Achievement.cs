/*
 * Records whether the assigned camera has ever moved more than 0.01 units from its position at
 * Start; the flag stays true once set and is never cleared here.
 */
using UnityEngine;

public class Stage803Achievement : MonoBehaviour {
    public Transform world1Camera;
    public bool cameraMoved;
    private Vector3 firstPos;
    private float limit = 0.01f;

    private void Start() {
        firstPos = world1Camera.position;
    }

    void Update() {
        if (!cameraMoved && Vector3.Distance(firstPos, world1Camera.position) > limit) {
            cameraMoved = true;
        }
    }
}
