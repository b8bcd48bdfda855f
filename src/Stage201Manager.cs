/*
 * Runs a stage that opens with a loading animation and an intro blink sequence while input is
 * blocked. Every object from this object's BlinkingManager is blinked and turned on in its own
 * coroutine. The one reporting eventIndex 1 closes the loading animation, starts random glitches
 * and, a second later, restores buttons and image raycasts and starts the script. Reaching the
 * goal ends the game at once: touch is locked, the game marked over, the result saved, a glitch
 * played and the goal panel shown after GAME_CLEAR_NOTICE_DELAY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Stage201Manager : StageManager {
    public string scriptFileName;
    public Animator loadingAnim;

    void Start() {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        // The loading animation is optional; both places that use it check for null first.
        if (loadingAnim != null) {
            loadingAnim.gameObject.SetActive(true);
        }

        // Buttons, screen touch and image raycasts stay off until the intro blink with eventIndex
        // 1 reports back.
        SetButtonInteractable(false);
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image image in imageList) {
            image.raycastTarget = false;
        }

        List<BlinkingObject> blinkingObjList = GetComponent<BlinkingManager>().GetBlinkingObjectList();
        foreach (BlinkingObject bo in blinkingObjList) {
            StartCoroutine(BlinkObjectAndTurnOn(bo.eventIndex, bo.target, bo.delay, bo.count, bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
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

    public override void AfterLastLineReached(string scriptFile) { }

    public override void AfterLastLineDisplayed(string scriptFile) { }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex) {
        if (eventIndex == 1) {
            StartCoroutine(WaitAndDisplayScript(1.0f, true, true));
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

    IEnumerator WaitAndDisplayScript(float delay, bool isHintOnLast, bool enableTouch) {
        yield return new WaitForSeconds(delay);

        // This coroutine restores only buttons and image raycasts; it does not change ScreenTouch.
        if (enableTouch) {
            SetButtonInteractable(true);
            foreach (Image image in imageList) {
                image.raycastTarget = true;
            }
        }

        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, isHintOnLast, false);
    }
}
