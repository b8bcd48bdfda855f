/*
 * Each frame while isRotated is true, turns this grid to follow the yaw of the sibling object
 * named Camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGrid : MonoBehaviour {

    private Transform camTrans;
    public bool isRotated = true;

    private void Start()
    {
        // The Camera object must be a direct child of this object's parent.
        camTrans = transform.parent.Find("Camera");
    }

    private void Update()
    {
        if(this.isRotated)
        {
            this.transform.localEulerAngles = new Vector3(-90f, 180f + camTrans.localEulerAngles.y, 0f);
        }
    }
}
