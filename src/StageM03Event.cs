/*
 * Shows the panel on the first interactable start and fades it out on the next interactable end.
 * triggerCount enforces that order, so each step happens at most once and other triggers are
 * ignored.
 */
using UnityEngine;

public class StageM03Event : MidnightEvent {
    public GameObject panel;

    public override void TriggerEvent(MidnightEventTrigger trigger, bool isTrigger) {
        if (trigger == MidnightEventTrigger.INTERACTABLE_START && triggerCount == 0) {
            panel.SetActive(true);
            triggerCount++;
        } else if (trigger == MidnightEventTrigger.INTERACTABLE_END && triggerCount == 1) {
            panel.GetComponent<Animator>().SetTrigger("Fade-out");
            triggerCount++;
        }
    }
}
