/*
 * Base for stage events that MidnightManager notifies with a trigger type and a flag.
 */
using UnityEngine;

public abstract class MidnightEvent : MonoBehaviour
{
    public int triggerCount;

    public abstract void TriggerEvent(MidnightEventTrigger trigger, bool isTrigger);
}
