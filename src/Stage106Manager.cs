/*
 * Runs a stage that opens with a script, shows a guide panel when that script ends, and plays a
 * second script once the goal is reached. When the second script's last line is shown, touch is
 * locked, the game is marked over, and each object from the BlinkingManager on this object is
 * blinked and turned off. The blink reporting eventIndex 1 saves the result, plays a glitch and,
 * after GAME_CLEAR_NOTICE_DELAY, shows the goal panel. Script callbacks are told apart only by
 * comparing the file name with the two configured names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Stage106Manager : StageManager {
    public string scriptFileName, secondScriptFileName;
    public GameObject guidePanel;
    public Text scriptText;

    void Start() {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, true, true);
    }

    public override void AfterSingleGoalAchieved(int worldNum) { }

    public override void AfterGoalAchieved() {
        StartCoroutine(WaitAndDisplayScript(secondScriptFileName, 1.0f, false));
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex) { }

    /// <summary>
    /// Locks buttons, screen touch and image raycasts as soon as the last line of either script is
    /// reached, so nothing can be pressed while that line finishes displaying.
    /// </summary>
    public override void AfterLastLineReached(string scriptFile) {
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        SetButtonInteractable(false);
        foreach (Image image in imageList) {
            image.raycastTarget = false;
        }
    }
    public override void AfterLastLineDisplayed(string scriptFile) {
        if (scriptFile.Equals(scriptFileName)) {
            StartCoroutine(WaitAndShowPanel(guidePanel, 1.0f));
        } else if (scriptFile.Equals(secondScriptFileName)) {
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

            List<BlinkingObject> blinkingObjList = GetComponent<BlinkingManager>().GetBlinkingObjectList();
            foreach (BlinkingObject bo in blinkingObjList) {
                // Each object gets its own coroutine, so the blinks run side by side, each with
                // its own delay and count.
                StartCoroutine(BlinkObjectAndTurnOff(bo.eventIndex, bo.target, bo.delay, bo.count, bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
            }
        }
    }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex) {
        if (eventIndex == 1) {
            // The result is saved before the glitch and the panel delay, so the new-score flag
            // handed to the goal panel is fixed at this moment.
            bool isNewScore = SaveResult();
            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2.0f, 1.0f);
            StartCoroutine(WaitAndShowGoalPanel(isNewScore));
        }
    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore) {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);
        ShowGoalPanel(isNewScore);
    }

    /// <summary>
    /// Screen touch is locked and images become raycast targets before the wait; after the delay
    /// the UI camera is blurred and the panel switched on.
    /// </summary>
    IEnumerator WaitAndShowPanel(GameObject targetPanel, float delay) {
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image image in imageList) {
            image.raycastTarget = true;
        }

        yield return new WaitForSeconds(delay);

        GameObject.Find("UI Camera").GetComponent<UICameraManager>().EnableBlur();
        targetPanel.SetActive(true);
        GetComponent<ScreenTouch>().isTouchEnabled = false;
    }
}
