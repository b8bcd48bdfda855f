/*
 * Runs a stage whose story script is framed by optional blinking sequences. On start, either an
 * intro blink plays with all input locked, or the first script starts at once. Blink coroutines
 * report back through AfterGameObjectBlinked, whose event index decides whether to start the first
 * script or to finish the stage. Reaching the goal and displaying the second script's last line
 * both lead to the same ending: an outro blink when one is set, otherwise saving the result,
 * glitching the UI camera and showing the goal panel. ScriptManager's callbacks are matched by
 * file name, so the two file name fields must equal the scripts it plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlinkingStageManager : StageManager
{
    public string firstScriptFileName;
    public string secondScriptFileName;

    /// <summary>
    /// Compared with each blinking object's eventIndex in AfterGameObjectBlinked. firstEventIndex
    /// starts the first script after the intro and secondEventIndex ends the stage after the outro,
    /// so each must equal the index set on the matching blinking objects.
    /// </summary>
    public int firstEventIndex = 1;
    public int secondEventIndex = 2;

    public BlinkingManager introBlinkingManager;
    public BlinkingManager outroBlinkingManager;

    public Animator loadingAnim;
    public GameObject guidePanel;

    void Start()
    {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        if (loadingAnim != null)
        {
            loadingAnim.gameObject.SetActive(true);
        }

        // Input stays locked until the blink that reports firstEventIndex arrives and
        // WaitAndDisplayScript turns buttons and image raycasts back on.
        if (introBlinkingManager != null)
        {
            SetButtonInteractable(false);
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            foreach (Image image in imageList)
            {
                image.raycastTarget = false;
            }

            List<BlinkingObject> objectList = introBlinkingManager.GetBlinkingObjectList();
            foreach (BlinkingObject bo in objectList)
            {
                // Each object blinks on its own coroutine, so all objects run side by side and
                // each delay is counted from this same moment.
                StartCoroutine(BlinkObjectAndTurnOn(bo.eventIndex, bo.target, bo.delay, bo.count, 
                    bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
            }
        }
        else
        {
            GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(firstScriptFileName, true, false);
        }
    }

    public override void AfterSingleGoalAchieved(int worldNum) { }

    /// <summary>
    /// When a second script is set, the ending waits until that script's last line is displayed;
    /// otherwise it starts here.
    /// </summary>
    public override void AfterGoalAchieved()
    {
        if (secondScriptFileName != string.Empty)
        {
            StartCoroutine(WaitAndDisplayScript(secondScriptFileName, 1f, false));
        }
        else
        {
            // Touch is switched off and the game marked over before either ending branch begins.
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

            if (outroBlinkingManager != null)
            {
                List<BlinkingObject> objectList = outroBlinkingManager.GetBlinkingObjectList();
                foreach (BlinkingObject bo in objectList)
                {
                    StartCoroutine(BlinkObjectAndTurnOff(bo.eventIndex, bo.target, bo.delay, bo.count,
                        bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
                }
            }
            else
            {
                // Without an outro the stage ends right away; with one, this same save, glitch and
                // panel step runs later from AfterGameObjectBlinked once secondEventIndex arrives.
                bool isNewScore = SaveResult();
                GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2f, 1f);
                StartCoroutine(WaitAndShowGoalPanel(isNewScore));
            }
        }
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex) { }

    public override void AfterLastLineReached(string scriptFile)
    {
        // Locks input in exactly the two cases where AfterLastLineDisplayed goes on to show the
        // guide panel or start the ending; a first script with no guide panel leaves input as it
        // is.
        if ((scriptFile.Equals(firstScriptFileName) && guidePanel != null) || scriptFile.Equals(secondScriptFileName))
        {
            SetButtonInteractable(false);
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            foreach (Image image in imageList)
            {
                image.raycastTarget = false;
            }
        }
    }

    public override void AfterLastLineDisplayed(string scriptFile)
    {
        if (scriptFile.Equals(firstScriptFileName) && guidePanel != null)
        {
            StartCoroutine(WaitAndShowPanel(guidePanel, 1f));
        }
        else if (scriptFile.Equals(secondScriptFileName))
        {
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

            if (outroBlinkingManager != null)
            {
                List<BlinkingObject> objectList = outroBlinkingManager.GetBlinkingObjectList();
                foreach(BlinkingObject bo in objectList)
                {
                    StartCoroutine(BlinkObjectAndTurnOff(bo.eventIndex, bo.target, bo.delay, bo.count,
                        bo.activeTime, bo.inactiveTime, bo.sound, bo.glitch));
                }
            }
            else
            {
                bool isNewScore = SaveResult();
                GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2f, 1f);
                StartCoroutine(WaitAndShowGoalPanel(isNewScore));
            }
        }
    }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex)
    {
        // The null check ties this branch to the intro: when there was no intro, Start has already
        // begun the first script, so it is not started a second time.
        if (eventIndex == firstEventIndex && introBlinkingManager != null)
        {
            // Asks for the hint on the last line, and after the 1 second wait re-enables buttons
            // and image raycasts before the script starts.
            StartCoroutine(WaitAndDisplayScript(firstScriptFileName, 1f, true, true));
            GameObject.Find("Game Manager").GetComponent<ImageEffectManager>().StartRandomGlitchOnAllUICM();

            if (loadingAnim != null)
            {
                loadingAnim.SetTrigger("close");
            }
        }
        else if (eventIndex == secondEventIndex && outroBlinkingManager != null)
        {
            bool isNewScore = SaveResult();
            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2f, 1f);
            StartCoroutine(WaitAndShowGoalPanel(isNewScore));
        }
    }

    /// <summary>
    /// Waits GAME_CLEAR_NOTICE_DELAY seconds before showing the goal panel, passing on the flag
    /// that SaveResult returned.
    /// </summary>
    private IEnumerator WaitAndShowGoalPanel(bool isNewScore)
    {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);
        ShowGoalPanel(isNewScore);
    }

    /// <summary>
    /// Input comes back only when enableTouch is true, after the delay and before the script
    /// starts; the ScreenTouch flag is not changed here.
    /// </summary>
    private IEnumerator WaitAndDisplayScript(string scriptFileName, float delay, bool isHintOnLast, bool enableTouch = false)
    {
        yield return new WaitForSeconds(delay);

        if (enableTouch)
        {
            SetButtonInteractable(true);
            foreach (Image image in imageList)
            {
                image.raycastTarget = true;
            }
        }

        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, isHintOnLast, false);
    }

    /// <summary>
    /// Turns image raycasts back on, undoing the lock set in AfterLastLineReached, while keeping
    /// screen touch off; after delay seconds it blurs the UI camera behind the panel.
    /// </summary>
    private IEnumerator WaitAndShowPanel(GameObject targetPanel, float delay)
    {
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image image in imageList)
        {
            image.raycastTarget = true;
        }

        yield return new WaitForSeconds(delay);

        GameObject.Find("UI Camera").GetComponent<UICameraManager>().EnableBlur();
        targetPanel.SetActive(true);
    }
}
