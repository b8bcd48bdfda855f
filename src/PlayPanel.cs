/*
 * Shows the per-day stage selection screen. It rebuilds every stage entry's name, title key,
 * status and summary from the saved stage list, then opens the day the player most likely wants.
 * Day buttons call OnDayButtonClicked, which highlights only the chosen day button, activates its
 * stage panel and deactivates the previous one. The back path runs OpenMainPanelCoroutine to
 * animate out and hand control to the main panel. When SetShouldUpdate flags a change, the rebuild
 * happens on the next OnDisable, so the panel is current when shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayPanel : MainMenuPanel
{
    public MainMenuManager mainMenuManager;
    public List<DaySelectionButton> buttonList;
    public List<StageSelectionPanel> stageSelectionPanelList;
    public Animator daySelectionPanelAnim;

    public static float stageStatusGap = 0.075f;
    public int curDay;

    private AudioSource UISelectionASRC;
    public float newOpenMainDelay = 1f;
    private SwipeDetection swipeDetection;
    /// <summary>
    /// True only until the first day is opened, so ActivateStageStatus is told once that this is
    /// the initial display.
    /// </summary>
    private bool isFirst;

    private bool shouldUpdate; // used to update the UI whenever the stage is updated

    /// <summary>
    /// Day index to open; SetStageStatusAll sets it to the last day with a saved or
    /// midnight-unlocked stage, or to the last played stage's day once everything is cleared.
    /// </summary>
    private int latestDay;

    private void Awake()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        mainPanel = GameObject.Find("Main Panel").GetComponent<MainPanel>();

        UISelectionASRC = GameObject.Find("UI Selection ASRC").GetComponent<AudioSource>();
        swipeDetection = transform.Find("Swipe Detecting Area").GetComponent<SwipeDetection>();

        // Statuses must exist before the latest day is opened, since that step reads latestDay.
        SetStageStatusAll();
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].SetDay(i);
            buttonList[i].SetPlayPanel(this);
        }

        isFirst = true;
        OnDayButtonClicked(latestDay);
    }

    private void OnEnable()
    {
        mainMenuManager.PauseRandomGlitch();
        OnDayButtonClicked(latestDay);
    }

    private void OnDisable()
    {
        // Update the PlayPanel when the scene comes back
        if (shouldUpdate)
        {
            shouldUpdate = false;
            SetStageStatusAll();
        }
    }

    public void OnDayButtonClicked(int day)
    {
        UISelectionASRC.Play();

        // Every other day button is switched off, but only the previously current stage panel is
        // deactivated below.
        for (int i = 0; i < buttonList.Count; i++)
        {
            if (i == day)
            {
                buttonList[i].SetButtonStatus(true);

                stageSelectionPanelList[i].gameObject.SetActive(true);
                stageSelectionPanelList[i].ActivateStageStatus(isFirst);
                if (isFirst)
                {
                    isFirst = false;
                }
            }
            else
            {
                buttonList[i].SetButtonStatus(false);
            }
        }

        // curDay starts at 0, so opening day 0 first deactivates nothing.
        if (curDay != day)
        {
            stageSelectionPanelList[curDay].DeactivateStageStatus();
            curDay = day;
        }
    }

    public override IEnumerator OpenMainPanelCoroutine()
    {
        // Input is blocked first so no button fires during the exit animation.
        DisableAllButtons();
        swipeDetection.DisableSwipeDetection();

        daySelectionPanelAnim.SetTrigger("Close");
        // With newOpenMainDelay at 1, the stage panel closes 0.5 s after the day selector and the
        // main panel appears 1 s after that.
        yield return new WaitForSeconds(newOpenMainDelay / 2f);

        stageSelectionPanelList[curDay].CloseStageStatus();
        yield return new WaitForSeconds(newOpenMainDelay);

        mainMenuManager.ResumeRandomGlitch();
        mainPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    public void SetStageStatusAll()
    {
        bool isAllCleared = true;

        List<StageInfo> savedStageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
        List<TextWrapper> textElementList = new List<TextWrapper>();
        for (int i = 0; i < stageSelectionPanelList.Count; i++)
        {
            StageSelectionPanel sspCur = stageSelectionPanelList[i];

            for (int j = 0; j < sspCur.stageList.Count; j++)
            {
                StageStatus stsCur = sspCur.stageList[j];
                // Day 2, stage 3 gives the name Stage203 and the title key STAGE_203_TITLE.
                string stageName = "Stage" + (i + 1) + "0" + (j + 1);

                // Name the stage
                stsCur.SetStageName(stageName, j == 0, i + 1);
                stsCur.title.GetComponent<StaticNamedObject>().key = "STAGE_" + (i + 1) + "0" + (j + 1) + "_TITLE";

                TextWrapper tw = new TextWrapper();
                tw.target = stsCur.title;
                textElementList.Add(tw);

                StageInfo targetStageInfo = new StageInfo();
                targetStageInfo.SetStageName(stageName);

                // A saved record unlocks the stage, and any saved record moves latestDay to this
                // day whether or not the stage is cleared.
                if (savedStageInfoList.Exists(x => x.Equals(targetStageInfo)))
                {
                    // Get the corresponding stage info
                    StageInfo si = savedStageInfoList.Find(x => x.Equals(targetStageInfo));

                    if (si.GetIsCleared())
                    {
                        string expl = null;
                        if (si.GetStageName().Equals(StageManager.ENDING_STAGE_NAME))
                        {
                            expl = "└ Ending";
                        }
                        else
                        {
                            float clearTime = si.GetClearTime();
                            // A clear time of 125.4 s with 3 of 5 items used reads "└ 2m 5s, 3/5".
                            expl = "└ " + (int)(clearTime / 60f) + "m " + (int)(clearTime % 60f) + "s, " + si.GetUsedItemNum() + "/" + si.GetTotalItemNum();
                        }

                        stsCur.SetStageStatus(StageCompletionStatus.COMPLETED, expl);
                        latestDay = i;
                    }
                    else
                    {
                        stsCur.SetStageStatus(StageCompletionStatus.UNLOCKED, null);
                        isAllCleared = false;
                        latestDay = i;
                    }
                }
                else
                {
                    // Default -> Locked (except the first stage of each Day)
                    if (j == 0)
                    {
                        StageInfo midnightStageInfo = new StageInfo();
                        midnightStageInfo.SetStageName("StageM0" + (i + 1));
                        if (savedStageInfoList.Exists(x => x.Equals(midnightStageInfo)))
                        {
                            stsCur.SetStageStatus(StageCompletionStatus.UNLOCKED, null);
                            isAllCleared = false;
                            latestDay = i;
                        }
                        else
                        {
                            stsCur.SetStageStatus(StageCompletionStatus.LOCKED, null);
                            isAllCleared = false;
                        }
                    }
                    else
                    {
                        stsCur.SetStageStatus(StageCompletionStatus.LOCKED, null);
                        isAllCleared = false;
                    }
                }
            }
        }

        // The all-cleared flag is only ever set here, never cleared, so it survives later
        // rebuilds.
        if (isAllCleared && PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED, 0) == 0)
        {
            PlayerPrefs.SetInt(SaveAndLoad.IS_ALL_CLEARED, 1);
        }

        if (PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED, 0) == 1)
        {
            string latestPlayedStage = PlayerPrefs.GetString(SaveAndLoad.LATEST_PLAYED_STAGE, string.Empty);
            if (!latestPlayedStage.Equals(string.Empty))
            {
                // Index 5 is the character after "Stage". An M marks a midnight stage with its day
                // digit at index 7, so StageM02 gives day index 1. A regular name such as Stage305
                // gives day index 2, and names containing Instant leave latestDay unchanged.
                if (latestPlayedStage.Substring(5, 1).Equals("M"))
                {
                    latestDay = int.Parse(latestPlayedStage.Substring(7, 1)) - 1;
                }
                else if (latestPlayedStage.StartsWith("Stage") && !latestPlayedStage.Contains("Instant"))
                {
                    latestDay = int.Parse(latestPlayedStage.Substring(5, 1)) - 1;
                }
            }
        }

        // Titles are localized in one batch after all keys are assigned.
        UITextManager.ChangeUIText(textElementList, UITextManager.BASIC_UI_TEXT_FILE_NAME);
        Debug.Log("PlayPanel has been updated - OnDisable");
    }

    public void DisableAllButtons()
    {
        foreach (DaySelectionButton dsb in buttonList)
        {
            dsb.button.interactable = false;
        }

        foreach (StageSelectionPanel ssp in stageSelectionPanelList)
        {
            ssp.SetInteractableFalse();
        }
    }

    public void SetShouldUpdate(bool shouldUpdate)
    {
        this.shouldUpdate = shouldUpdate; // update the play panel when the scene gets back
    }
}
