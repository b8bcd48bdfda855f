/*
 * Runs a stage with an optional intro blink sequence, a first script that can show memories line
 * by line, and an ending chosen by which fields are set. With an intro, Start blocks input and
 * blinks the intro objects on, and the blink matching firstEventIndex starts the first script a
 * second later with input restored; without an intro, the first script starts at once. While
 * onEvent is set, each displayed line of the first script shows the next memory through
 * Stage802Event, at most four. On reaching the goal, the stage plays a second script if one is
 * named, else the outro blink sequence, else ends directly with save, glitch and goal panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Stage802Manager : StageManager {
    public string firstScriptFileName, secondScriptFileName;
    public BlinkingManager introBlinkingManager, outroBlinkingManager;
    public Animator loadingAnim;
    public Stage802Event stage802Event;

    /// <summary>
    /// Counts the memories shown so far; it is also the index passed to MemoryOn and advances only
    /// when a memory is shown.
    /// </summary>
    private int eventTriggerCount = 0;

    public int firstEventIndex = 1, secondEventIndex = 2;

    void Start() {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        if (loadingAnim != null) {
            loadingAnim.gameObject.SetActive(true);
        }

        if (introBlinkingManager != null) {
            SetButtonInteractable(false);
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            SetImageRaycast(false);

            List<BlinkingObject> blinkingObjList = introBlinkingManager.GetBlinkingObjectList();
            foreach (BlinkingObject bo in blinkingObjList) {
                StartCoroutine(BlinkObjectAndTurnOn(bo.eventIndex, bo.target, bo.delay, bo.count, bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
            }
        } else {
            GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(firstScriptFileName, true, false);
        }
    }

    public override void AfterSingleGoalAchieved(int worldNum) { }

    public override void AfterGoalAchieved() {
        // When a second script is named, the outro or direct ending waits until
        // AfterLastLineDisplayed for that script, which chooses between them the same way as the
        // branches below.
        if (secondScriptFileName != string.Empty) {
            StartCoroutine(WaitAndDisplayScript(secondScriptFileName, 1.0f, false));
        } else if (outroBlinkingManager != null) {
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

            List<BlinkingObject> blinkingObjList = outroBlinkingManager.GetBlinkingObjectList();
            foreach (BlinkingObject bo in blinkingObjList) {
                StartCoroutine(BlinkObjectAndTurnOff(bo.eventIndex, bo.target, bo.delay, bo.count, bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
            }
        } else {
            bool isNewScore = SaveResult();
            print(1);
            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2.0f, 1.0f);
            StartCoroutine(WaitAndShowGoalPanel(isNewScore));
        }
    }


    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex) {
        // The bounds let indices 0 to 3 through, so at most four memories are shown; later lines
        // leave the last one as it is.
        if (onEvent && scriptFile.Equals(firstScriptFileName) && eventTriggerCount >= 0 && eventTriggerCount <= 3) {
            stage802Event.MemoryOn(eventTriggerCount);
            eventTriggerCount++;
        }
    }

    public override void AfterLastLineReached(string scriptFile) {
        if (scriptFile.Equals(firstScriptFileName)) {
            // Stops the event object's Animator once the first script's last line is reached.
            stage802Event.GetComponent<Animator>().enabled = false;
        }
    }

    public override void AfterLastLineDisplayed(string scriptFile) {
        if (scriptFile.Equals(secondScriptFileName)) {
            if (outroBlinkingManager != null) {
                GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
                GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

                List<BlinkingObject> blinkingObjList = outroBlinkingManager.GetBlinkingObjectList();
                foreach (BlinkingObject bo in blinkingObjList) {
                    StartCoroutine(BlinkObjectAndTurnOff(bo.eventIndex, bo.target, bo.delay, bo.count, bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
                }
            } else {
                bool isNewScore = SaveResult();
                GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2.0f, 1.0f);
                StartCoroutine(WaitAndShowGoalPanel(isNewScore));
            }
        }
    }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex) {
        if (eventIndex == firstEventIndex && introBlinkingManager != null) {
            StartCoroutine(WaitAndDisplayScript(firstScriptFileName, 1.0f, true, true));
            GameObject.Find("Game Manager").GetComponent<ImageEffectManager>().StartRandomGlitchOnAllUICM();

            if (loadingAnim != null) {
                loadingAnim.SetTrigger("close");
            }
        } else if (eventIndex == secondEventIndex && outroBlinkingManager != null) {
            bool isNewScore = SaveResult();
            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2.0f, 1.0f);
            StartCoroutine(WaitAndShowGoalPanel(isNewScore));
        }
    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore) {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);
        ShowGoalPanel(isNewScore);
    }

    IEnumerator WaitAndDisplayScript(string scriptFileName, float delay, bool isHintOnLast, bool enableTouch) {
        yield return new WaitForSeconds(delay);

        if (enableTouch) {
            SetButtonInteractable(true);
            SetImageRaycast(true);
        }

        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, isHintOnLast, false);
    }

    /// <summary>
    /// Also called from Stage802Event.SetTouchEnabled; a null or empty imageList is skipped.
    /// </summary>
    public void SetImageRaycast(bool raycastTarget) {
        if (imageList != null && imageList.Count > 0) {
            foreach (Image image in imageList) {
                image.raycastTarget = raycastTarget;
            }
        }
    }
}
