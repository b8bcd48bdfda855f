using UnityEngine;

/// <summary>
/// The fourth wipe start shows the panel; the first wipe completed after it fades it, once.
/// </summary>
public class StageM06Event : MidnightEvent {
    public GameObject panel;

    private bool isClosed;

    public override void TriggerEvent(MidnightEventTrigger trigger, bool isTrigger) {
        if (trigger == MidnightEventTrigger.WIPEABLE_START) {
            if (triggerCount == 3) {
                panel.SetActive(true);
            }
            triggerCount++;
        }

        // Only a wipe after the panel has been shown fades it.
        if (trigger == MidnightEventTrigger.WIPEABLE_WIPED && triggerCount > 3 && !isClosed) {
            panel.GetComponent<Animator>().SetTrigger("Fade-out");
            isClosed = true;
        }
    }
}
