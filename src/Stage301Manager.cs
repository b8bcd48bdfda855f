/*
 * Runs a stage that either starts its script at once or, when an intro BlinkingManager is
 * assigned, first plays an intro blink sequence with input blocked. In the intro case, the blink
 * whose eventIndex equals firstEventIndex closes the optional loading animation, starts random
 * glitches, and one second later restores buttons and image raycasts and starts the script. When
 * that script's last line is reached, input is locked again; once the line has been displayed, a
 * guide panel appears over a blurred UI camera. Reaching the goal locks touch, marks the game
 * over, saves the result and shows the goal panel after GAME_CLEAR_NOTICE_DELAY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Stage301Manager : StageManager {
    public string scriptFileName;
    public GameObject guidePanel;
    public BlinkingManager introBlinkingManager;
    public Animator loadingAnim;

    /// <summary>
    /// Has to match the eventIndex of one of the intro blinking objects, or the script is never
    /// started on the intro path.
    /// </summary>
    public int firstEventIndex = 1;

    void Start() {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        if (loadingAnim != null) {
            loadingAnim.gameObject.SetActive(true);
        }

        if (introBlinkingManager != null) {
            SetButtonInteractable(false);
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            foreach (Image image in imageList) {
                image.raycastTarget = false;
            }

            List<BlinkingObject> blinkingObjList = introBlinkingManager.GetBlinkingObjectList();
            foreach (BlinkingObject bo in blinkingObjList) {
                StartCoroutine(BlinkObjectAndTurnOn(bo.eventIndex, bo.target, bo.delay, bo.count, bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
            }
        } else {
            // Without an intro, the script starts immediately and the input settings are left
            // unchanged.
            GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, true, true);
        }
    }

    public override void AfterSingleGoalAchieved(int worldNum) { }

    public override void AfterGoalAchieved() {
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;
        bool isNewScore = SaveResult();
        GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2.0f, 1.0f);
        StartCoroutine(WaitAndShowGoalPanel(isNewScore));
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex) { }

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
        }
    }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex) {
        // The null check ties this branch to the intro path chosen in Start.
        if (eventIndex == firstEventIndex && introBlinkingManager != null) {
            StartCoroutine(WaitAndDisplayScript(scriptFileName, 1.0f, true, true));
            GameObject.Find("Game Manager").GetComponent<ImageEffectManager>().StartRandomGlitchOnAllUICM();

            if (loadingAnim != null) {
                loadingAnim.SetTrigger("close");
            }
        }
    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore) {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);
        ShowGoalPanel(isNewScore);
    }

    /// <summary>
    /// The parameter shadows the scriptFileName field, so the caller decides which script runs.
    /// </summary>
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

    /// <summary>
    /// Image raycasts come back on before the wait, while screen touch stays off.
    /// </summary>
    IEnumerator WaitAndShowPanel(GameObject targetPanel, float delay) {
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image image in imageList) {
            image.raycastTarget = true;
        }

        yield return new WaitForSeconds(delay);

        GameObject.Find("UI Camera").GetComponent<UICameraManager>().EnableBlur();
        targetPanel.SetActive(true);
    }
}
