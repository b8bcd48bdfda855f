/*
 * Lowers this object's AudioSource volume while the assigned object is active in the hierarchy,
 * and eases it back to its starting volume afterwards.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    public float decreasingAmount = 0.5f;
    public float decreasingStep = 0.3f;

    float threshold = 0.005f;

    AudioSource ASRC;
    float initialVolume;

    public GameObject jungVoiceState;

    void Start()
    {
        ASRC = GetComponent<AudioSource>();
        initialVolume = ASRC.volume;
    }

    void Update()
    {
        // Each frame closes the fraction decreasingStep of the remaining gap. With the defaults
        // and a starting volume of 1, the volume goes 1 → 0.85 → 0.745 toward 0.5, and it stops
        // once it is within 0.005.
        if (jungVoiceState.activeInHierarchy && Mathf.Abs(ASRC.volume - (initialVolume * decreasingAmount)) > threshold)
        {
            ASRC.volume = Mathf.Lerp(ASRC.volume, initialVolume * decreasingAmount, decreasingStep);
        }
        else if (!jungVoiceState.activeInHierarchy && Mathf.Abs(initialVolume - ASRC.volume) > threshold)
        {
            ASRC.volume = Mathf.Lerp(ASRC.volume, initialVolume, decreasingStep);
        }
    }
}
