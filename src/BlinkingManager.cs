using System;
using System.Collections.Generic;
using UnityEngine;

public class BlinkingManager : MonoBehaviour
{
    public List<BlinkingObject> blinkingObjectList = new List<BlinkingObject>();

    public List<BlinkingObject> GetBlinkingObjectList()
    {
        return blinkingObjectList;
    }
}

[Serializable]
public class BlinkingObject{
    // It must have Image or Camera or Text component
    public GameObject target; 

    // Delay to start blinking
    public float delay;

    // Time while target obj is visible
    public float activeTime;

    // Time while target obj is invisible
    public float inactiveTime;

    // event index used to check if it was invoked
    public int eventIndex; 

    // blinking count
    public int count;

    // blinking sound
    public AudioClip sound;

    // activate glitch effect if true when blinking
    public bool glitch;
}
