/*
 * Counts wipe starts and completed wipes together and runs a rage phase from the fifth such
 * trigger to the sixteenth. At the fifth, the mist takes the rage colour, the camera gets the Rage
 * trigger and the heartbeat appears. At the sixteenth, the mist colour saved in Start is restored,
 * the camera gets the Calm trigger and the heartbeat fades out.
 */
using UnityEngine;

public class StageM08Event : MidnightEvent {
    public Color mistRageColor;
    public GameObject mist;
    public GameObject heartbeat;

    private Animator midnightCameraAnim;
    private Color mistOriginalColor;

    private void Start() {
        midnightCameraAnim = GameObject.Find("Midnight Camera").GetComponent<Animator>();

        ParticleSystem ps = mist.GetComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        // Saved before any trigger arrives, so the calm step can return the mist to the colour it
        // started with.
        mistOriginalColor = main.startColor.color;
    }

    public override void TriggerEvent(MidnightEventTrigger trigger, bool isTrigger) {
        if (trigger == MidnightEventTrigger.WIPEABLE_START || trigger == MidnightEventTrigger.WIPEABLE_WIPED) {
            if (triggerCount == 4) {
                ParticleSystem ps = mist.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule main = ps.main;
                main.startColor = mistRageColor;

                midnightCameraAnim.SetTrigger("Rage");

                heartbeat.SetActive(true);
            } else if (triggerCount == 15) {
                ParticleSystem ps = mist.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule main = ps.main;
                main.startColor = mistOriginalColor;

                midnightCameraAnim.SetTrigger("Calm");

                heartbeat.GetComponent<HeartbeatSound>().FadeOut();
            }

            triggerCount++;
        }
    }
}
