/*
 * Returns from the memory view by re-enabling the main camera and hiding the memory at once, then
 * turns the camera's glitch off 0.2 seconds later.
 */
using UnityEngine;

public class StageM05Memory : MonoBehaviour {
    public Camera mainCam;
    public GameObject memory;

    public void SwitchCamera() {
        mainCam.enabled = true;
        // Invoke finds the method by its name, so renaming GlitchOffMainCamera breaks this call.
        Invoke("GlitchOffMainCamera", 0.2f);
        memory.SetActive(false);
    }

    private void GlitchOffMainCamera() {
        mainCam.GetComponent<GlitchEffect>().enabled = false;
    }
}
