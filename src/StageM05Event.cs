/*
 * On an interactable end with isTrigger set, turns on the main camera's glitch; half a second
 * later it shows the memory and turns the main camera off. StageM05Memory.SwitchCamera reverses
 * these steps.
 */
using UnityEngine;

public class StageM05Event : MidnightEvent {
    public GameObject memory;
    public Camera mainCam;

    public override void TriggerEvent(MidnightEventTrigger trigger, bool isTrigger) {
        if (trigger == MidnightEventTrigger.INTERACTABLE_END && isTrigger) {
            mainCam.GetComponent<GlitchEffect>().enabled = true;
            Invoke("CameraEvent", 0.5f);
        }
    }

    public void CameraEvent() {
        memory.SetActive(true);
        mainCam.enabled = false;
    }
}
