using UnityEngine;
using UnityEngine.Audio;

public class AudioMixerManager : MonoBehaviour
{
    public AudioMixer audioMixer;

    void Start()
    {
        float bgmVolume = SaveAndLoad.LoadDeserializedValue<float>(SaveAndLoad.BGM_VOLUME);
        // A saved volume of 0, or no saved value, skips the call, so the mixer keeps its default
        // level.
        if (bgmVolume > 0f)
        {
            SetBGMVolume(bgmVolume);
        }

        float soundEffectVolume = SaveAndLoad.LoadDeserializedValue<float>(SaveAndLoad.SOUND_EFFECT_VOLUME);
        if (soundEffectVolume > 0f)
        {
            SetSoundEffectVolume(soundEffectVolume);
        }
    }

    public void SetBGMVolume(float volume)
    {
        float curVolume;

        // If volume is real number in the range [0, 1] & != 0
        // * 10 * log(2^(-8) * (-1) + 1) * volume + 2^(-8))
        if (volume <= 1)
        {
            curVolume = 10 * Mathf.Log(
            (Mathf.Pow(2, -8) * (-1) + 1) * volume + Mathf.Pow(2, -8));
        }
        // If volume is real number in range (1, 3]
        // 15 * (MusicSlider.value - 1)
        else
        {
            curVolume = 15 * (volume - 1);
        }

        // The exposed mixer parameter name must match "BGMVolume" exactly.
        audioMixer.SetFloat("BGMVolume", curVolume);

        // Save BGM volume
        SaveAndLoad.SaveSerialized(SaveAndLoad.BGM_VOLUME, volume);
    }

    public void SetSoundEffectVolume(float volume)
    {
        float curVolume;

        // If volume is real number in the range [0, 1] & != 0
        // * 10 * log(2^(-8) * (-1) + 1) * volume + 2^(-8))
        if (volume <= 1)
        {
            curVolume = 10 * Mathf.Log(
            (Mathf.Pow(2, -8) * (-1) + 1) * volume + Mathf.Pow(2, -8));
        }
        // If volume is real number in range (1, 3]
        // 15 * (SoundEffectSlider.value - 1)
        else
        {
            curVolume = 15 * (volume - 1);
        }

        // The exposed mixer parameter name must match "SoundEffectVolume" exactly.
        audioMixer.SetFloat("SoundEffectVolume", curVolume);

        // Save sound effect volume
        SaveAndLoad.SaveSerialized(SaveAndLoad.SOUND_EFFECT_VOLUME, volume);
    }
}
