/*
 * Runs a stage that starts its script immediately and changes its presentation whenever the
 * inherited onEvent flag changes through SetOnEvent. Entering an event turns off the normal script
 * prefix, makes the text bold, swaps the original colour manager object for the other one and
 * plays the background audio; leaving an event reverses each of these. After the script's last
 * line is displayed, the background clip is assigned and played. Reaching the goal locks touch,
 * marks the game over, saves the result, plays a glitch and shows the goal panel after
 * GAME_CLEAR_NOTICE_DELAY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Stage702Manager : StageManager {
    public string scriptFileName;
    public AudioSource backgroundASRC;
    public AudioClip backgroundClip;
    public GameObject originalColorManager, eduColorManager;

    private ScriptManager scriptManager;
    private int eventIndex;

    void Start() {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        // Kept in a field because SetOnEvent uses it on every change of state.
        scriptManager = GameObject.Find("Game Manager").GetComponent<ScriptManager>();
        scriptManager.StartDisplayingScript(scriptFileName, true, false);
    }

    public override void AfterSingleGoalAchieved(int worldNum) { }

    public override void AfterGoalAchieved() {
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;
        bool isNewScore = SaveResult();
        GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2.0f, 1.0f);
        StartCoroutine(WaitAndShowGoalPanel(isNewScore));
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex) {
    }

    public override void AfterLastLineReached(string scriptFile) {
    }

    public override void AfterLastLineDisplayed(string scriptFile) {
        // The clip is assigned before Play, so from here on the source plays backgroundClip,
        // whatever it held during events.
        backgroundASRC.clip = backgroundClip;
        backgroundASRC.Play();
    }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex) {
    }

    public override void SetOnEvent(bool onEvent) {
        // Work is done only on an actual change of state; a call with the current value just
        // stores it again. For example, false then true switches to the event look, and a second
        // true does nothing.
        if (!this.onEvent && onEvent) {
            scriptManager.useNormalPrefix = false;
            scriptManager.ChangeFontStyle(FontStyle.Bold);
            originalColorManager.SetActive(false);
            eduColorManager.SetActive(true);
            backgroundASRC.Play();
        } else if (this.onEvent && !onEvent) {
            scriptManager.useNormalPrefix = true;
            scriptManager.ChangeFontStyle(FontStyle.Normal);
            originalColorManager.SetActive(true);
            eduColorManager.SetActive(false);
            backgroundASRC.Stop();
        }
        this.onEvent = onEvent;
    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore) {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);
        ShowGoalPanel(isNewScore);
    }

    IEnumerator WaitAndDisplayScript(string scriptFileName, float delay, bool isHintOnLast, bool enableTouch) {
        yield return new WaitForSeconds(delay);

        if (enableTouch) {
            SetButtonInteractable(true);
            foreach (Image image in imageList) {
                image.raycastTarget = true;
            }
        }

        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, isHintOnLast, false);
    }
}
