using UnityEngine;

/// <summary>
/// The fourth wipe start shows the panel; the first completed wipe fades it, once.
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

        // Can fade before the panel is shown, and isClosed then blocks any later fade.
        if (trigger == MidnightEventTrigger.WIPEABLE_WIPED && !isClosed) {
            panel.GetComponent<Animator>().SetTrigger("Fade-out");
            isClosed = true;
        }
    }
}
