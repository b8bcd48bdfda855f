/*
 * Stages an intro sequence driven by a PlayableDirector on the same object. Awake hides the email
 * canvas, loads its text through ScriptManager.LoadFileAsScript, dims bloom to 0.05 after saving
 * the original intensity, and subscribes to the director's stopped event. When that timeline
 * stops, a coroutine restores bloom, then after two delays activates input mode and finally the
 * post-process layer and every in-game object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.ImageEffects;

public class EmailEventManager : MonoBehaviour
{
    public GameObject emailCanvas;
    public EmailContextText emailContextText;
    public string emailContextFileName;
    public GameObject inputMode;
    public GameObject[] inGameObjects;
    public PostProcessLayer postProcessLayer;
    public BloomOptimized bloomOptimized;

    private PlayableDirector director;
    private float bloomOriginalIntensity;
    public float inputModeStartTime = 0.5f;
    public float inGameStartTime = 2f;

    private void Awake()
    {
        emailCanvas.SetActive(false);
        emailContextText.context = ScriptManager.LoadFileAsScript(emailContextFileName);

        director = GetComponent<PlayableDirector>();
        // Requires a PlayableDirector on this GameObject, otherwise director is null here and
        // Awake throws.
        director.stopped += OnTimelineStopped;

        bloomOriginalIntensity = bloomOptimized.intensity;
        bloomOptimized.intensity = 0.05f;
    }

    void OnTimelineStopped(PlayableDirector aDirector)
    {
        // The event passes the director that stopped, and only this object's own director starts
        // the coroutine.
        if (director == aDirector)
        {
            StartCoroutine(EnableInGameObjects());
        }
    }

    private IEnumerator EnableInGameObjects()
    {
        bloomOptimized.intensity = bloomOriginalIntensity;

        // The delays add up: with the defaults, input mode appears 0.5 s after the stop and
        // in-game objects 2.5 s after it.
        yield return new WaitForSeconds(inputModeStartTime);
        inputMode.SetActive(true);
        yield return new WaitForSeconds(inGameStartTime);

        postProcessLayer.enabled = true;
        foreach (var inGameObject in inGameObjects)
        {
            inGameObject.SetActive(true);
        }
    }
}
