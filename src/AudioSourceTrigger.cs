/*
 * Plays the assigned AudioSource each time this object is enabled.
 */
using UnityEngine;

public class AudioSourceTrigger : MonoBehaviour
{
    public AudioSource target;

    void OnEnable()
    {
        target.Play();
    }
}
