/*
 * Drives a typewriter-style dialogue panel: a script comes from a localized text resource or as
 * ready lines, and is shown one line at a time, each character after a short delay and with a
 * sound. Callers step it through ShowNextLine, where a call during typing completes the current
 * line and the next call starts the following one. StageManager is told when each line finishes,
 * when the last line is reached and when that line finishes typing. Touch on ScreenTouch is
 * switched off while a script runs, and optional UICameraManager glitches fire at the start, on
 * new lines and at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScriptManager : MonoBehaviour {

    /// <summary>
    /// Resource folder under which scripts sit per language, loaded as
    /// Scripts/&lt;localization&gt;/&lt;name&gt;.
    /// </summary>
    public static string SCRIPT_FILE_LOCATION = "Scripts/";
    public static float GLITCH_INTENSITY_HIGH = 1.2f;
    public static float GLITCH_INTENSITY_LOW = 0.6f;
    public static float GLITCH_TIME_LONG = 0.75f;
    public static float GLITCH_TIME_SHORT = 0.4f;

    /// <summary>
    /// Seconds waited after each character, so a 40-character line takes about 1.6 seconds to type.
    /// </summary>
    private static float GAP_SPACE = 0.04f;
    private static float GAP_NORMAL_CHAR = 0.04f;

    /// <summary>
    /// Lines starting with these markers switch the stage's event state and are never shown.
    /// </summary>
    private static string EVENT_START = "[EVENT_START]";
    private static string EVENT_END = "[EVENT_END]";

    private string[] script;
    private string scriptFileName;
    private int lineIndex; // Used with config of bool isHintOnLast.
    /// <summary>
    /// True while a line is typing; ShowNextLine clears it so the running coroutine prints the rest
    /// of the line at once.
    /// </summary>
    private bool isDisplayingLine;
    /// <summary>
    /// When set, touch stays off after the script ends so a following guide keeps control of input.
    /// </summary>
    private bool guideFollowing;

    public GameObject scriptPanel;
    public GameObject scriptOverlayPanel;
    private Text scriptText;

    public ScreenTouch screenTouch;
    public StageManager stageManager;

    public AudioSource scriptPanelAudioSource;

    public Color lastLineColor;
    public Color scriptColor;
    
    public UICameraManager UICM;
    public bool glitchOnStart = false;
    public bool glitchOnNextLine = false;
    public bool glitchOnLastLineReached = false;
    public bool glitchOnLastLineDisplayed = false;
    /// <summary>
    /// Wraps the last line in hint brackets and lastLineColor, and lets the script's end fire the
    /// end glitch and turn touch back on.
    /// </summary>
    private bool isHintOnLast = true;

    public bool useNormalPrefix = true;
    private string normalPrefix = "> ";
    private string hintPrefix = "「";
    private string hintSuffix = "」";

    #region methods for StartDisplayingScript
    /// <summary>
    /// Touch is switched off before anything shows, and the start glitch is one-shot: it is cleared
    /// here, so a later script needs glitchOnStart set again.
    /// </summary>
    public void StartDisplayingScript(string scriptFileName, bool isHintOnLast, bool guideFollowing = false)
    {
        this.isHintOnLast = isHintOnLast;
        this.guideFollowing = guideFollowing;
        screenTouch.isTouchEnabled = false;
        scriptOverlayPanel.SetActive(true);
        scriptText = scriptPanel.transform.GetComponentInChildren<Text>();

        if (glitchOnStart)
        {
            UICM.ActivateGlitch(GLITCH_INTENSITY_HIGH, GLITCH_TIME_LONG);
            glitchOnStart = false;
        }

        this.scriptFileName = scriptFileName;
        this.script = LoadFileAsScript();
        this.lineIndex = 0;
        scriptText.color = scriptColor;
        ShowNextLine();
    }

    /// <summary>
    /// Same setup as the file overload, but the lines are given; scriptNum is only stored as the
    /// name passed to StageManager callbacks.
    /// </summary>
    public void StartDisplayingScript(string scriptNum, string[] script, bool isHintOnLast, bool guideFollowing = false)
    {
        this.isHintOnLast = isHintOnLast;
        this.guideFollowing = guideFollowing;
        screenTouch.isTouchEnabled = false;
        scriptOverlayPanel.SetActive(true);
        scriptText = scriptPanel.transform.GetComponentInChildren<Text>();

        if (glitchOnStart)
        {
            UICM.ActivateGlitch(GLITCH_INTENSITY_HIGH, GLITCH_TIME_LONG);
            glitchOnStart = false;
        }

        this.script = script;
        this.scriptFileName = scriptNum;
        this.lineIndex = 0;
        ChangeFontColor(scriptColor);
        ShowNextLine();
    } 
    #endregion

    private void StopDisplayingScript()
    {
        scriptOverlayPanel.SetActive(false);

        //if not isHintOnLast, tutorialManager hasn't been used in scene
        if (isHintOnLast)
        {
            if (glitchOnLastLineReached)
            {
                UICM.ActivateGlitch(GLITCH_INTENSITY_HIGH, GLITCH_TIME_LONG);
            }
            if (!guideFollowing)
            {
                screenTouch.isTouchEnabled = true;
            }
        }
        // Called whatever isHintOnLast is, so StageManager hears of every script end.
        stageManager.AfterLastLineReached(scriptFileName);
    }

    /// <description>
    /// Shows next line.
    /// Returns true if next line exists, false if not.
    /// </description>
    public bool ShowNextLine()
    {

        // Returns false once every line is used; the caller or the event-marker branch then ends
        // the script.
        if (lineIndex < script.Length)
        {
            // A call during typing only finishes the line, leaving lineIndex as it is, so the next
            // call shows the following line.
            if (isDisplayingLine)
            {
                isDisplayingLine = false;
            }
            else { 
                string curLine = script[lineIndex];
                // Event marker lines are never displayed. They toggle the stage's event state and
                // skip to the next line recursively, so several markers in a row are all consumed;
                // a marker on the last line ends the script.
                if (curLine.StartsWith(EVENT_START) || curLine.StartsWith(EVENT_END))
                {
                    stageManager.SetOnEvent(curLine.StartsWith(EVENT_START));
                    lineIndex++;
                    if (!ShowNextLine())
                    {
                        StopDisplayingScript();
                    }
                    return true;
                }

                isDisplayingLine = true;

                if (lineIndex == (script.Length-1)) // If curLine is the last line.
                {
                    if (isHintOnLast)
                    {
                        ChangeFontColor(lastLineColor);
                        StartCoroutine(ShowLineCharByChar(hintPrefix + curLine + hintSuffix, true));
                    }
                    else if(useNormalPrefix)
                    {
                        StartCoroutine(ShowLineCharByChar(normalPrefix + curLine, true));
                    }
                    else // If curLine is the last line and not necessary to use prefix.
                    {
                        StartCoroutine(ShowLineCharByChar(curLine, true));
                    }
                    // Runs right after typing starts, so the overlay closes and
                    // AfterLastLineReached fires before the last line is fully typed;
                    // AfterLastLineDisplayed follows when the coroutine ends.
                    StopDisplayingScript();
                }
                else
                {
                    if (glitchOnNextLine)
                    {
                        UICM.ActivateGlitch(GLITCH_INTENSITY_LOW, GLITCH_TIME_SHORT);
                    }

                    if (useNormalPrefix)
                    {
                        StartCoroutine(ShowLineCharByChar(normalPrefix + curLine, false));
                    }
                    else
                    {
                        StartCoroutine(ShowLineCharByChar(curLine, false));
                    }
                }
                // Incremented after StartCoroutine returns; the coroutine has already read the old
                // value before its first yield, so its callbacks get the index of the line on
                // screen.
                lineIndex++;
            }
            return true;
        }
        return false;
    }

    private IEnumerator ShowLineCharByChar(string nextLine, bool isLastLine)
    {
        string tempStr = string.Empty;
        // Taken before ShowNextLine increments lineIndex: showing the third line gives 2 here
        // while lineIndex becomes 3.
        int lastLineIndex = lineIndex;

        for (int charIndex = 0; charIndex < nextLine.Length; ++charIndex)
        {
            if (!isDisplayingLine) // To interrupt. This happens when user touches screen in the midst of writing line.
            {
                scriptText.text = nextLine;
                break;
            }

            tempStr += nextLine[charIndex];
            scriptText.text = tempStr;

            //Space between words may take more time to display.
            if (nextLine[charIndex] == ' ') 
            {
                yield return new WaitForSeconds(GAP_SPACE);
            }
            else
            {
                // Only non-space characters play the typing sound.
                scriptPanelAudioSource.Play();
                yield return new WaitForSeconds(GAP_NORMAL_CHAR);
            }
        }
        
        // Cleared here as well, so a line that typed out alone ends in the same state as an
        // interrupted one.
        isDisplayingLine = false;
        if (!isLastLine)
        {
            stageManager.AfterSingleLineDisplayed(scriptFileName, lastLineIndex);
            StartCoroutine(BlinkUnderbar(nextLine, lastLineIndex));
        }
        else
        {
            stageManager.AfterLastLineDisplayed(scriptFileName);
            if (glitchOnLastLineDisplayed)
            {
                UICM.ActivateGlitch(GLITCH_INTENSITY_HIGH, GLITCH_TIME_LONG);
            }
        }
    }

    /// <summary>
    /// Blinks a trailing underscore every half second while a finished line waits for the next
    /// call, starting with the plain line. With lastLineIndex 2 and lineIndex 3 it keeps going; it
    /// stops when the next line starts typing or lineIndex moves two past it.
    /// </summary>
    private IEnumerator BlinkUnderbar(string curLine, int lastLineIndex)
    {
        bool shouldUnderbarOn = false;
        while (!isDisplayingLine && 
            (lastLineIndex == lineIndex || lastLineIndex == (lineIndex-1)))
        {
            if (shouldUnderbarOn)
            {
                scriptText.text = curLine + "_";
                shouldUnderbarOn = false;
            }
            else
            {
                scriptText.text = curLine;
                shouldUnderbarOn = true;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Reads scripts, splits by newline characters and saves into string array.
    /// </summary>
    /// <returns>string array, splitted by newline characters.</returns>
    private string[] LoadFileAsScript()
    {

        // Falls back to the default language when no choice is saved or it is empty.
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
        if (string.IsNullOrEmpty(localization))
        {
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;
        }


        // Resources.Load takes the path without file extension; the asset is cast to TextAsset to
        // read its text.
        string _script = ((TextAsset)Resources.Load(SCRIPT_FILE_LOCATION + localization + "/" + scriptFileName)).text;
        // Carriage returns and the closing newline are dropped, so CRLF files and files ending in
        // a newline give the same lines.
        return _script.Replace("\r", "").TrimEnd('\n').Split('\n');
    }
    /// <summary>
    /// Static method that returns text splitter by newlines.
    /// </summary>
    /// <returns>string array, splitted by newline characters.</returns>
    public static string[] LoadFileAsScript(string fileName)
    {

        // Static version for callers that need a script's lines without showing them; language
        // choice and splitting match the instance loader.
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
        if (string.IsNullOrEmpty(localization))
        {
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;
        }


        string _script = ((TextAsset)Resources.Load(SCRIPT_FILE_LOCATION + localization + "/" + fileName)).text;
        return _script.Replace("\r", "").TrimEnd('\n').Split('\n');
    }

    /// <summary>
    /// Reset config of glitch and script color.
    /// </summary>
    public void ResetScriptSetting(bool glitchOnStart, bool glitchOnNextLine, Color scriptColor, Color lastLineColor)
    {
        // Leaves the last-line glitch flags and prefix setting as they are; new values take effect
        // from the next start or line.
        this.glitchOnStart = glitchOnStart;
        this.glitchOnNextLine = glitchOnNextLine;
        this.scriptColor = scriptColor;
        this.lastLineColor = lastLineColor;
    }

    public int GetScriptLength()
    {
        // Needs a script to have been started, since script is only set by StartDisplayingScript.
        return script.Length;
    }

    public void ChangeFontStyle(FontStyle style)
    {
        // scriptText is fetched in StartDisplayingScript, so the font changes need a script
        // started first.
        scriptText.fontStyle = style;
    }

    public void ChangeFontColor(Color color)
    {
        scriptText.color = color;
    }
}
