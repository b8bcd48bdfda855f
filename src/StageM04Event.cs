/*
 * Counts interactable ends. On the sixth, it recolours the mist, fires the midnight camera's Rage
 * trigger and turns on the heartbeat object.
 */
using UnityEngine;

public class StageM04Event : MidnightEvent {
    public Color mistRageColor;
    public GameObject mist;
    public GameObject heartbeat;

    private Animator midnightCameraAnim;

    private void Start() {
        midnightCameraAnim = GameObject.Find("Midnight Camera").GetComponent<Animator>();
    }

    public override void TriggerEvent(MidnightEventTrigger trigger, bool isTrigger) {
        if (trigger == MidnightEventTrigger.INTERACTABLE_END) {
            if (triggerCount == 5) {
                // The main module is a struct copy, but Unity applies writes to its properties to
                // the particle system itself.
                ParticleSystem ps = mist.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule main = ps.main;
                main.startColor = mistRageColor;

                midnightCameraAnim.SetTrigger("Rage");

                heartbeat.SetActive(true);
            }
            triggerCount++;
        }
    }
}
