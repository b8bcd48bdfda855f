/*
 * Plays the first tutorial stage as a timed boot sequence. Start shuts off all input and launches
 * delayed blink coroutines for the script panel, viewports, camera buttons, item shelf and top-bar
 * objects. Meanwhile IntroTextEffect types boot messages into the script panel and then starts the
 * tutorial script. Blink events 1, 8 and 10 come back through AfterGameObjectBlinked for glitches
 * and to close the loading animation. When the script's last line is reached, input is shut again
 * and the first guide panel opens; the first item drop later opens the second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stage101Manager : StageManager
{
    public string scriptFileName;
    public GameObject firstGuidePanel;
    public GameObject secondGuidePanel;
    public GameObject b_item_shelf;
    public GameObject b_home;
    public GameObject b_settings;
    public GameObject b_day;
    public GameObject b_stage;
    public GameObject b_script_panel;
    public GameObject b_viewport_panel;
    public GameObject b_viewport_center;
    public GameObject b_cam1;
    public GameObject b_cam2;
    public GameObject b_cam3;
    public GameObject b_cam4;
    public Animator loadingAnim;
    public Text scriptText;
    public AudioClip unlockSequenceClip;
    public AudioClip doubleBeepClip;
    public AudioClip doubleBeepGrantedClip;

    private AudioSource stage101ASRC;

    //===============================================
    private bool isFirstDropped = true;

    private void Start()
    {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();
        stage101ASRC = GameObject.Find("Stage101 ASRC").GetComponent<AudioSource>();

        if (loadingAnim != null)
        {
            // Shown for the intro and closed by blink event 8.
            loadingAnim.gameObject.SetActive(true);
        }

        SetButtonInteractable(false);
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image temp in imageList)
        {
            temp.raycastTarget = false;
        }

        stage101ASRC.clip = unlockSequenceClip;
        stage101ASRC.Play();

        // Arguments follow the BlinkingObject fields used in MidnightStageManager: event index,
        // target, delay, count, on time, off time, sound, glitch. The script panel blinks first,
        // at once, as event 1.
        StartCoroutine(BlinkObjectAndTurnOn(1, b_script_panel, 0.0f, 4, 0.1f, 0.1f, null, false));
        StartCoroutine(IntroTextEffect());

        float baseDelay = 1.8f;
        float blinkTime = 0.075f;
        float blinkInactiveTime = 0.05f;
        int blinkCount = 3;

        // The viewport panel and its center share event 2 and the same timing, so they blink
        // together from 1.8 seconds.
        StartCoroutine(BlinkObjectAndTurnOn(2, b_viewport_panel, baseDelay, blinkCount, blinkTime, blinkInactiveTime, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(2, b_viewport_center, baseDelay, blinkCount, blinkTime, blinkInactiveTime, null, false));

        float blinkTime2 = 0.03f;
        float blinkInactiveTime2 = 0.03f;

        // Cameras start half a second apart, at 2.3, 2.8, 3.3 and 3.8 seconds; only the last uses
        // event 10, which starts the random glitch.
        StartCoroutine(BlinkObjectAndTurnOn(3, b_cam1, baseDelay + 0.5f, blinkCount, blinkTime2, blinkInactiveTime2, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(3, b_cam2, baseDelay + 1.0f, blinkCount, blinkTime2, blinkInactiveTime2, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(3, b_cam3, baseDelay + 1.5f, blinkCount, blinkTime2, blinkInactiveTime2, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(10, b_cam4, baseDelay + 2.0f, blinkCount, blinkTime2, blinkInactiveTime2, null, false));

        // The item shelf starts with the last camera at 3.8 seconds, home and settings at 7.0 and
        // 7.3, day and stage at 10.0 and 10.5; the stage object's event 8 closes the loading
        // animation.
        StartCoroutine(BlinkObjectAndTurnOn(4, b_item_shelf, 3.8f, 4, 0.1f, 0.075f, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(5, b_home, 7.0f, 3, 0.1f, 0.05f, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(6, b_settings, 7.3f, 3, 0.1f, 0.05f, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(7, b_day, 10.0f, 3, 0.1f, 0.1f, null, false));
        StartCoroutine(BlinkObjectAndTurnOn(8, b_stage, 10.5f, 3, 0.15f, 0.1f, null, false));
    }

    public override void AfterSingleGoalAchieved(int worldNum)
    {

    }

    public override void AfterGoalAchieved()
    {
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

        bool isNewScore = SaveResult();

        GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2f, 1f);
        StartCoroutine(WaitAndShowGoalPanel(isNewScore));
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex)
    {

    }

    public override void AfterLastLineReached(string scriptFile)
    {
        // Only this stage's own script shuts touch and buttons, ahead of the guide panel that
        // AfterLastLineDisplayed opens.
        if (scriptFile.Equals(scriptFileName))
        {
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
            SetButtonInteractable(false);
        }
    }

    public override void AfterLastLineDisplayed(string scriptFile)
    {
        if (scriptFile.Equals(scriptFileName))
        {
            StartCoroutine(WaitAndShowPanel(firstGuidePanel, 1.0f));
        }
    }

    public override void AfterItemDropped(GameObject item)
    {
        // The flag is cleared on every call, so later drops pass straight through.
        if (isFirstDropped == true)
        {
            SetButtonInteractable(false);
            GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
            StartCoroutine(WaitAndShowPanel(secondGuidePanel, 0.5f));
        }

        isFirstDropped = false;
    }

    public override void AfterGameObjectBlinked(int eventIndex)
    {
        // Events 2 to 7 from Start have no handler here.
        if (eventIndex == 10)
        {
            UICM.ActivateGlitch(ScriptManager.GLITCH_INTENSITY_LOW, ScriptManager.GLITCH_TIME_SHORT);
            GetComponent<ImageEffectManager>().StartRandomGlitchOnAllUICM();
        }
        else if (eventIndex == 1)
        {
            UICM.ActivateGlitch(ScriptManager.GLITCH_INTENSITY_LOW, ScriptManager.GLITCH_TIME_SHORT);
        }
        else if (eventIndex == 8)
        {
            if (loadingAnim != null)
            {
                loadingAnim.SetTrigger("close");
            }
            UICM.ActivateGlitch(ScriptManager.GLITCH_INTENSITY_LOW, ScriptManager.GLITCH_TIME_SHORT);
        }
    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore)
    {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);

        ShowGoalPanel(isNewScore);
    }

    /// <summary>
    /// Touch stays off while the panel is pending. Image raycasts come back on at once, and after
    /// the delay the UI camera blur is enabled and the panel activated.
    /// </summary>
    IEnumerator WaitAndShowPanel(GameObject targetPanel, float delay)
    {
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image temp in imageList)
        {
            temp.raycastTarget = true;
        }
        yield return new WaitForSeconds(delay);
        GameObject.Find("UI Camera").GetComponent<UICameraManager>().EnableBlur();
        targetPanel.SetActive(true);
    }

    /// <summary>
    /// Started at the end of IntroTextEffect, so the script begins only after the boot messages.
    /// </summary>
    IEnumerator WaitAndDisplayScript(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, false, false);
    }

    /// <summary>
    /// Each message is typed with Substring(0, i), one character per step and one click from the
    /// script panel's audio source, followed by a growing row of '&gt;' marks and a double beep.
    /// For " INITIALIZING SYSTEM" that is 20 steps of 0.007 seconds, then 27 arrows (symbolNum + 3)
    /// at 0.01 seconds each.
    /// </summary>
    IEnumerator IntroTextEffect()
    {
        AudioSource scriptASRC = GameObject.Find("Script Panel").GetComponent<AudioSource>();

        int symbolNum = 24;
        // Kept so the panel's own text color can be restored before the final message.
        var originalColor = scriptText.color;

        yield return new WaitForSeconds(1.0f);

        scriptText.color = new Color(220, 220, 220);

        // Initializing system
        string str1 = " INITIALIZING SYSTEM";

        for (int i = 1; i <= str1.Length; i++)
        {
            scriptText.text = str1.Substring(0, i);
            scriptASRC.Play();
            yield return new WaitForSeconds(0.007f);
        }

        yield return new WaitForSeconds(0.3f);

        string arrows = string.Empty;

        for (int i = 0; i < symbolNum + 3; i++)
        {
            arrows += ">";
            scriptText.text = str1 + " " + arrows;
            scriptASRC.Play();
            yield return new WaitForSeconds(0.01f);
        }

        stage101ASRC.clip = doubleBeepClip;
        stage101ASRC.Play();
        yield return new WaitForSeconds(0.35f);


        // Loading subject status
        string str2 = " LOADING SUBJECT STATUS";

        for (int i = 1; i <= str2.Length; i++)
        {
            scriptText.text = str2.Substring(0, i);
            scriptASRC.Play();
            yield return new WaitForSeconds(0.005f);
        }

        yield return new WaitForSeconds(0.35f);

        arrows = string.Empty;

        for (int i = 0; i < symbolNum; i++)
        {
            arrows += ">";
            scriptText.text = str2 + " " + arrows;
            scriptASRC.Play();
            yield return new WaitForSeconds(0.02f);
        }

        stage101ASRC.clip = doubleBeepClip;
        stage101ASRC.Play();
        yield return new WaitForSeconds(0.3f);

        // Updating configuration
        string str3 = " UPDATING CONFIGURATION";

        for (int i = 1; i <= str3.Length; i++)
        {
            scriptText.text = str3.Substring(0, i);
            scriptASRC.Play();
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(0.25f);

        arrows = string.Empty;

        // This bar slows as it fills. Steps 0 to 9 wait 0.01 seconds, 10 to 18 wait 0.2, 19 to 21
        // wait 0.5 and 22 to 23 wait 0.8, about 5 seconds for 24 arrows. The i > 21 test must come
        // before i > 18, or the last two steps would take 0.5.
        for (int i = 0; i < symbolNum; i++)
        {
            arrows += ">";
            scriptText.text = str3 + " " + arrows;
            scriptASRC.Play();
            if (i < 10)
            {
                yield return new WaitForSeconds(0.01f);
            }
            else if (i > 21)
            {
                yield return new WaitForSeconds(0.8f);
            }
            else if (i > 18)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
        }

        stage101ASRC.clip = doubleBeepClip;
        stage101ASRC.Play();
        yield return new WaitForSeconds(1.5f);
        scriptText.color = originalColor;

        // New message available
        string str4 = " ------------ NEW MESSAGE AVAILABLE ------------";

        for (int i = 1; i <= str4.Length; i++)
        {
            scriptText.text = str4.Substring(0, i);
            scriptASRC.Play();
            yield return new WaitForSeconds(0.001f);
        }

        yield return new WaitForSeconds(0.1f);
        stage101ASRC.clip = doubleBeepGrantedClip;
        stage101ASRC.Play();

        // Eight 0.1-second steps alternate empty and full text, so the message blinks four times
        // and ends visible at step 7.
        for (int i = 0; i < 8; i++)
        {
            if (i % 2 == 0)
            {
                scriptText.text = string.Empty;
            }
            else
            {
                scriptText.text = str4;
            }
            yield return new WaitForSeconds(0.1f);
        }


        // Started as its own coroutine, so IntroTextEffect finishes here and the script appears
        // 1.5 seconds later.
        StartCoroutine(WaitAndDisplayScript(1.5f));

    }
}
