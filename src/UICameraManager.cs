/*
 * Manages a camera's post-processing effects and glitch sound: it finds glitch, bloom, noise and a
 * separate blur camera's blur, remembers which were on at start, and scales effect strength for
 * screen size. A saved SFX setting gates every effect; DisableAllSFXs turns them off and blocks
 * enabling, while EnableAllSFXs restores those on at start, plus blur outside the main scene.
 * Glitches are timed bursts that unmute a looping sound and enable the glitch effect, on demand or
 * at random intervals while canRandomGlitch is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class UICameraManager : MonoBehaviour
{
    /// <summary>
    /// Lower bound in seconds for the random wait between glitches; the upper bound is the caller's
    /// maxWaitTime.
    /// </summary>
    private static float RANDOM_GLITCH_MIN_WAIT_TIME = 1.0f;

    private GlitchEffect ge;
    private BloomOptimized bloom;
    private Blur blur;
    private Noise noise;

    public bool isMainScene;
    /// <summary>
    /// Whether each effect was on at Awake, so EnableAllSFXs restores only those.
    /// </summary>
    private bool enableBloom;
    private bool enableNoise;
    private bool enableGe;

    public AudioClip glitchSound;
    private AudioSource asrc;
    /// <summary>
    /// When false, the Enable methods and ActivateGlitch do nothing.
    /// </summary>
    private bool enableSFX = true;

    [HideInInspector]
    public bool canRandomGlitch = true;

    private void Awake()
    {
        ge = GetComponent<GlitchEffect>();
        bloom = GetComponent<BloomOptimized>();
        noise = GetComponent<Noise>();
        blur = GameObject.Find("Blur Camera").GetComponent<Blur>();

        if (glitchSound != null)
        {
            if (gameObject.GetComponent<AudioSource>())
            {
                asrc = gameObject.GetComponent<AudioSource>();
            }
            else
            {
                asrc = gameObject.AddComponent<AudioSource>();
            }

            // The clip loops muted from the start, so a glitch only unmutes it instead of starting
            // playback.
            asrc.clip = glitchSound;
            asrc.mute = true;
            asrc.loop = true;
            asrc.Play();

            UnityEngine.Audio.AudioMixer mixer = (UnityEngine.Audio.AudioMixer)Resources.Load("Audio Mixers/Main Audio Mixer");
            // Requires a "Glitch" group in the mixer loaded from Resources; the first match
            // receives the sound.
            asrc.outputAudioMixerGroup = mixer.FindMatchingGroups("Glitch")[0];
        }

        if (ge != null && ge.enabled)
        {
            enableGe = true;
        }
        if (bloom != null && bloom.enabled)
        {
            enableBloom = bloom.enabled;
        }
        if (noise != null && noise.enabled)
        {
            enableNoise = noise.enabled;
        }

        string isSFXsEnabled = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX);
        // A missing setting counts as enabled; any value other than "true" turns all effects off.
        if (isSFXsEnabled == null || isSFXsEnabled.Equals("true"))
        {
            enableSFX = true;
        }
        else
        {
            DisableAllSFXs();
        }

        // 1 is base resolution
        float newRatio = (Screen.width * Screen.height) / (ScreenTouch.BASE_SCREEN_WIDTH * ScreenTouch.BASE_SCREEN_HEIGHT);
        // newRatio is screen area over base area; a smaller screen scales effects down fully,
        // while a larger one moves only a fifth of the way, so ratio 2 becomes (2 + 4) / 5 = 1.2.
        if (newRatio != 1.0f)
        {
            if (newRatio > 1.0f) // If resolution(width, height) is larger than base resolution
            {
                newRatio = (newRatio + 4.0f) / 5.0f;
            }

            if (GetComponent<VignetteAndChromaticAberration>())
            {
                VignetteAndChromaticAberration vca = GetComponent<VignetteAndChromaticAberration>();
                vca.blurSpread *= newRatio;
                vca.chromaticAberration *= newRatio;
            }
            if (bloom)
            {
                bloom.intensity *= newRatio;
            }
            if (noise)
            {
                // Noise scales by the midpoint of 1 and the ratio, so a ratio of 1.2 raises grain
                // by 1.1.
                noise.grainIntensityMax *= (1.0f + newRatio) * 0.5f;
                noise.grainSize *= (1.0f + newRatio) * 0.5f;
            }
        }
    }
    
    public void RandomlyActivateGlitch(float intensity, float activeTime, float maxWaitTime)
    {
        StartCoroutine(WaitAndActivateGlitch(intensity, activeTime, maxWaitTime));
    }

    IEnumerator WaitAndActivateGlitch(float intensity, float activeTime, float maxWaitTime)
    {
        while (true)
        {
            // The wait comes first, so no burst fires as the loop starts, and a burst skipped
            // while canRandomGlitch is false still waits a full interval.
            yield return new WaitForSeconds(Random.Range(RANDOM_GLITCH_MIN_WAIT_TIME, maxWaitTime));

            if (canRandomGlitch)
            {
                ActivateGlitch(intensity, activeTime);
            }
        }
    }

    public void ActivateGlitch(float intensity, float time)
    {
        if (enableSFX)
        {
            if (asrc != null)
            {
                asrc.mute = false;
            }
            if (ge != null)
            {
                ge.intensity = intensity;
                ge.enabled = true;

                // Each call schedules its own deactivation, so overlapping bursts end when the
                // earliest timer runs out.
                StartCoroutine(DeactivateGlitchDelayed(time));
            }
        }
    }

    public IEnumerator DeactivateGlitchDelayed(float time)
    {
        yield return new WaitForSeconds(time);

        if (ge != null)
        {
            ge.enabled = false;
        }
        if (asrc != null)
        {
            asrc.mute = true;
        }
    }

    public void EnableGlitch()
    {
        if (ge != null)
        {
            if (enableSFX)
            {
                ge.enabled = true;
            }
        }
    }

    public void DisableGlitch()
    {
        if (ge != null && ge.enabled)
        {
            ge.enabled = false;
        }
    }

    public void EnableBloom()
    {
        if (bloom != null)
        {
            if (enableSFX)
            {
                bloom.enabled = true;
            }
        }
    }

    public void DisableBloom()
    {
        if (bloom != null && bloom.enabled)
        {
            bloom.enabled = false;
        }
    }

    public void EnableBlur()
    {
        if (blur != null)
        {
            if (enableSFX)
            {
                blur.enabled = true;
            }
        }
    }

    public void DisableBlur()
    {
        if (blur != null && blur.enabled)
        {
            blur.enabled = false;
        }
    }

    public void EnableNoiseAndScratches()
    {
        if (noise != null)
        {
            if (enableSFX)
            {
                noise.enabled = true;
            }
        }
    }

    public void DisableNoiseAndScratches()
    {
        if (noise != null && noise.enabled)
        {
            noise.enabled = false;
        }
    }

    public void DisableAllSFXs()
    {
        DisableGlitch();
        DisableBloom();
        DisableBlur();
        DisableNoiseAndScratches();

        // Cleared after the Disable calls, which do not check it.
        enableSFX = false;
    }

    public void EnableAllSFXs()
    {
        // Set first because each Enable method checks it.
        enableSFX = true;

        if (enableBloom)
        {
            EnableBloom();
        }
        if (enableNoise)
        {
            EnableNoiseAndScratches();
        }
        if (enableGe)
        {
            EnableGlitch();
        }
        // Blur comes back outside the main scene even if it was off at Awake.
        if (!isMainScene)
        {
            EnableBlur();
        }
    }
}
