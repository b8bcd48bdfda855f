/*
 * Runs a branching question-and-answer stage. The QA tree named by QAFileName is loaded into a
 * MidnightQAManager, and each dropped item picks the next QA from the world it landed in. An
 * optional intro BlinkingManager holds back input until its blink with firstEventIndex fires. An
 * optional outro BlinkingManager delays saving the result until the blink with secondEventIndex
 * fires. isFinalScript, set on every drop, tells AfterLastLineDisplayed whether the stage ends
 * once the current script has been shown, and ValidateQA walks the same tree separately to check
 * that each path reaches a final QA.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class MidnightStageManager : StageManager
{
    public string QAFileName;
    public BlinkingManager introBlinkingManager;
    public BlinkingManager outroBlinkingManager;
    public int firstEventIndex = 1;
    public int secondEventIndex = 2;
    /// <summary>
    /// Overwritten from the QA chosen on each drop; stays false until a drop reaches a final QA.
    /// </summary>
    private bool isFinalScript = false;

    private MidnightQAManager MQAM;
    private ScriptManager SM;

    private void Start()
    {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();
        SM = GameObject.Find("Game Manager").GetComponent<ScriptManager>();
        MQAM = new MidnightQAManager(QAFileName);

        // With an intro, buttons, touch and image raycasts stay off, and the first script waits
        // until the blink with firstEventIndex calls AfterGameObjectBlinked; without one, the
        // current QA's script starts at once.
        if (introBlinkingManager != null)
        {
            SetButtonInteractable(false);
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            foreach (Image temp in imageList)
            {
                temp.raycastTarget = false;
            }
            List<BlinkingObject> tempList = introBlinkingManager.GetBlinkingObjectList();
            foreach (BlinkingObject temp in tempList)
            {
                StartCoroutine(BlinkObjectAndTurnOn(temp.eventIndex, temp.target, temp.delay, temp.count, temp.activeTime, temp.inactiveTime, temp.sound, temp.glitch));
            }
        }
        else
        {
            QA tempQA = MQAM.GetCurQA();
            SM.StartDisplayingScript(tempQA.scriptNum, tempQA.script, true, false);
        }
    }

    public override void AfterSingleGoalAchieved(int worldNum)
    {

    }


    public override void AfterGoalAchieved()
    {

    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex)
    {
        // Applies to the QA001 file only: after line index 5 of script 006 or 007, a short glitch
        // and a sound play and the three viewport labels are set to 1, 2 and 3.
        if (QAFileName.Equals("QA001"))
        {
            if (scriptFile.Equals("006") || scriptFile.Equals("007"))
            {
                if (lineIndex == 5)
                {
                    GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(ScriptManager.GLITCH_INTENSITY_LOW, ScriptManager.GLITCH_TIME_SHORT);
                    AudioSource tempASRC = GameObject.Find("Blinking ASRC").GetComponent<AudioSource>();
                    tempASRC.clip = Resources.Load<AudioClip>("Sounds/Retro UI Sounds/Accept/ui_accept_1");
                    tempASRC.Play();

                    GameObject.Find("Top Viewport Text").GetComponent<Text>().text = "1";
                    GameObject.Find("Left Viewport Text").GetComponent<Text>().text = "2";
                    GameObject.Find("Front Viewport Text").GetComponent<Text>().text = "3";
                }
            }
        }
    }

    public override void AfterLastLineReached(string scriptFile)
    {

    }

    public override void AfterLastLineDisplayed(string scriptFile)
    {
        // After a non-final script nothing happens here; the next step waits for another drop.
        if (isFinalScript == true)
        {
            // With an outro, input is shut and the game marked over now, but the result is saved
            // only when the outro's secondEventIndex blink reaches AfterGameObjectBlinked.
            if (outroBlinkingManager != null)
            {
                GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
                GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

                List<BlinkingObject> tempList = outroBlinkingManager.GetBlinkingObjectList();
                foreach (BlinkingObject temp in tempList)
                {
                    StartCoroutine(BlinkObjectAndTurnOff(temp.eventIndex, temp.target, temp.delay, temp.count, temp.activeTime, temp.inactiveTime, temp.sound, temp.glitch));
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

    public override void AfterItemDropped(GameObject item)
    {
        int answer = 0;

        if (item.transform.parent.name.Contains("World"))
        {
            // The answer is the sixth character of the parent's name minus one, so "World3" gives
            // 2; a parent without "World" in its name gives 0, and a missing or non-digit sixth
            // character makes Substring or int.Parse throw.
            answer = int.Parse(item.transform.parent.name.Substring(5, 1)) - 1;
        }

        QA tempQA = MQAM.GetNextQA(answer);

        isFinalScript = tempQA.isFinal;

        // Displays the script and hints on the last line if it is NOT final
        SM.StartDisplayingScript(tempQA.scriptNum, tempQA.script, !isFinalScript, false);
    }

    public override void AfterGameObjectBlinked(int eventIndex)
    {
        // Each branch also requires its BlinkingManager, so a matching event index does nothing on
        // a stage without that intro or outro.
        if (eventIndex == firstEventIndex && introBlinkingManager != null)
        {
            QA tempQA = MQAM.GetCurQA();
            StartCoroutine(WaitAndDisplayScript(tempQA.scriptNum, tempQA.script, 1.0f, true, true));
            GameObject.Find("Game Manager").GetComponent<ImageEffectManager>().StartRandomGlitchOnAllUICM();
        }
        else if (eventIndex == secondEventIndex && outroBlinkingManager != null)
        {
            bool isNewScore = SaveResult();

            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2f, 1f);
            StartCoroutine(WaitAndShowGoalPanel(isNewScore));
        }
    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore)
    {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);

        ShowGoalPanel(isNewScore);
    }

    /// <summary>
    /// When enableTouch is set, buttons and image raycasts come back on before the script starts,
    /// after delay seconds.
    /// </summary>
    IEnumerator WaitAndDisplayScript(string scriptNum, string[] script, float delay, bool isHintOnLast, bool enableTouch)
    {
        yield return new WaitForSeconds(delay);

        if (enableTouch)
        {
            SetButtonInteractable(true);
            foreach (Image temp in imageList)
            {
                temp.raycastTarget = true;
            }
        }

        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptNum, script, isHintOnLast, false);
    }

    /*
     * Validate the QA file
     */
    public void ValidateQA()
    {
        // A separate MidnightQAManager is built here, so the walk does not go through the MQAM
        // field used during play.
        MidnightQAManager mqam = new MidnightQAManager(QAFileName);
        QA curQA = mqam.GetCurQA();
        
        // && stops at the first failing branch, so only the first bad path is printed.
        if (GetFinalQA(mqam, curQA, 1, string.Empty) && GetFinalQA(mqam, curQA, 2, string.Empty) && GetFinalQA(mqam, curQA, 3, string.Empty))
        {
            print("The QA file is valid.");
        }
        else
        {
            print("The QA file is NOT valid.");
        }
    }

    /*
     * Recursive function to find the final QA
     */
    private bool GetFinalQA(MidnightQAManager mqam, QA qa, int answer, string trace)
    {
        QA nextQA;

        try
        {
            // Any exception from GetNextQA marks the branch invalid. trace holds the answers taken
            // after the starting QA, ending with the one that failed, so a failure on one of the
            // three starting answers prints an empty trace.
            nextQA = mqam.GetNextQA(qa, answer);
        }
        catch (System.Exception e)
        {
            print(e.StackTrace);
            print(trace);
            return false;
        }

        if (nextQA.isFinal == true)
        {
            return true;
        }

        // Each non-final QA has three branches, so a file n levels deep checks up to 3^n paths.
        // A path longer than the 1000 three-digit script numbers has looped and never ends.
        if (trace.Length > 1000) return false;
        // Each deeper call appends its answer digit, e.g. answers 2 then 3 below the first step
        // give "23".
        return GetFinalQA(mqam, nextQA, 1, trace + "1") && GetFinalQA(mqam, nextQA, 2, trace + "2") && GetFinalQA(mqam, nextQA, 3, trace + "3");
    }
}
