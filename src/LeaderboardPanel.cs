/*
 * Main-menu screen that shows the scoreboard and the leaderboard. InitializeScoreButtons reads the
 * saved stage list, labels each stage button and adds up first-play and best-play times and used
 * items. If every stage except the ending is cleared, or testMode is set, it hands these totals to
 * InnerLeaderboardPanel and marks InnerLeaderboardButton as available. On enable, the UI pieces
 * are hidden and a coroutine brings them back one by one, spaced by scoreButtonDelay;
 * OpenMainPanelCoroutine closes them in the same order. isScoreboardOpened, switched by
 * ShowScoreboard and ShowLeaderboard, decides whether a tap closes the open panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardPanel : MainMenuPanel
{
    public Animator anim;
    public GameObject sboardText;
    public GameObject headerDayText;
    public GameObject headerStageText;
    public GameObject scoreMayNotEqualText;
    public List<StageScoreButtonHolder> scoreButtonHolderList;
    public InnerLeaderboardPanel innerLeaderboardPanel;
    public InnerLeaderboardButton innerLboardButton;
    public ScoreboardButton sboardButton; // Needed outside of this class
    public float scoreButtonDelay = 0.05f; // Needed outside of this class
    /// <summary>
    /// While true, Update closes the open panels on any new tap or click.
    /// </summary>
    private bool isScoreboardOpened = true;
    public bool testMode; // Needed outside of this class
    public UnityEngine.UI.Text totalScoreText;

    [HideInInspector]
    public MainMenuManager mainMenuManager; // Needed outside of this class
    [HideInInspector]
    public StageScoreButton curScoreButton; // Needed outside of this class

    /// <summary>
    /// Set through SetShouldUpdate; the rebuild is put off until the panel is disabled.
    /// </summary>
    private bool shouldUpdate;

    // Total auto score status values
    int fpUsedItemNum;
    int bpUsedItemNum;
    int totalItemNum;
    float fpClearTime;
    float bpClearTime;

    /// <summary>
    /// The buttons are built here, and innerLboardButton is only activated later by the OnEnable
    /// coroutine, so its own OnEnable sees the game status already set.
    /// </summary>
    private void Awake()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        mainPanel = GameObject.Find("Main Panel").GetComponent<MainPanel>();

        InitializeScoreButtons();
    }

    private void Update()
    {
        if (isScoreboardOpened)
        {
            // && binds tighter than ||, so this is either a new first touch or a left mouse press.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
            {
                ClosePanels();
            }
        }
    }

    private void OnEnable()
    {
        // Random glitches are paused while the panel is open and resumed in
        // OpenMainPanelCoroutine.
        mainMenuManager.PauseRandomGlitch();
        sboardText.SetActive(false); // To fade out
        headerDayText.SetActive(false); // To turn off
        headerStageText.SetActive(false); // To turn off
        innerLboardButton.gameObject.SetActive(false); // To turn off
        totalScoreText.gameObject.SetActive(false); // To turn off
        scoreMayNotEqualText.SetActive(false); // To turn off
        foreach (StageScoreButtonHolder scoreButtonHolder in scoreButtonHolderList)
        {
            scoreButtonHolder.DeactivateScoreButtons();
        }
        SetButtonsInteractive(true);
        // A reopened panel starts on the scoreboard again.
        isScoreboardOpened = true;
        // The scoreboard is the view being shown, so its tab button starts disabled.
        sboardButton.SetInteractive(false);
        StartCoroutine(DelayedActivateUIs());
    }
    private void OnDisable()
    {
        if (shouldUpdate)
        {
            shouldUpdate = false;
            InitializeScoreButtons();
        }
    }

    /// <summary>
    /// Each step waits scoreButtonDelay. With N holders there are 4 + N waits, so with the default
    /// 0.05 and 5 holders the total score appears after 0.45 s.
    /// </summary>
    IEnumerator DelayedActivateUIs()
    {
        // fade in
        sboardText.SetActive(true);

        yield return new WaitForSeconds(scoreButtonDelay);
        // layout on
        headerDayText.SetActive(true);

        yield return new WaitForSeconds(scoreButtonDelay);
        // activate header
        headerStageText.SetActive(true);

        // activate each score button holder
        foreach (StageScoreButtonHolder scoreButtonHolder in scoreButtonHolderList)
        {
            yield return new WaitForSeconds(scoreButtonDelay);
            scoreButtonHolder.ActivateScoreButtons(scoreButtonDelay);
        }

        yield return new WaitForSeconds(scoreButtonDelay);
        // activate inner lboard btn
        innerLboardButton.gameObject.SetActive(true);

        yield return new WaitForSeconds(scoreButtonDelay);
        // activate total score text
        totalScoreText.gameObject.SetActive(true);

        // activate score may not equal message text
        scoreMayNotEqualText.SetActive(true);
    }

    /// <summary>
    /// Recomputes every label and total from saved data, resetting the sums first so repeated calls
    /// never add twice.
    /// </summary>
    public void InitializeScoreButtons()
    {
        List<StageInfo> stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
        List<TextWrapper> textWrappers = new List<TextWrapper>();
        // Becomes false if any stage other than the ending is missing or not cleared.
        bool updatableForLboard = true;
        
        fpUsedItemNum = 0;
        bpUsedItemNum = 0;
        totalItemNum = 0;
        fpClearTime = 0f;
        bpClearTime = 0f;

        for (int day = 0; day < scoreButtonHolderList.Count; day++)
        {
            StageScoreButtonHolder scoreButtonHolder = scoreButtonHolderList[day];
            foreach (StageScoreButton scoreButton in scoreButtonHolder.scoreButtonList)
            {
                StageInfo targetStageInfo = new StageInfo();
                // Builds names such as "Stage103" for day 0, stageNum 3; StageInfo.Equals is then
                // checked against an entry with only this name set.
                string targetStageName = "Stage" + (day + 1) + "0" + scoreButton.stageNum;
                targetStageInfo.SetStageName(targetStageName);
                if (stageInfoList.Exists(x => x.Equals(targetStageInfo)))
                {
                    StageInfo savedStageInfo = stageInfoList.Find(x => x.Equals(targetStageInfo));
                    if (savedStageInfo.GetIsCleared())
                    {
                        float clearTime = savedStageInfo.GetClearTime();
                        int usedItemNum = savedStageInfo.GetUsedItemNum();
                        int stageTotalItemNum = savedStageInfo.GetTotalItemNum();
                        // Shown without hours; for example, 3725 seconds becomes 62m 5s.
                        string clearTimeText = (int)clearTime / 60 + "m " + (int)clearTime % 60 + "s";
                        string clearedStageString = clearTimeText + ", " + usedItemNum + "/" + stageTotalItemNum;
                        // The ending shows a fixed label, but its times and items are still added
                        // to the totals below.
                        if (targetStageName.Equals(StageManager.ENDING_STAGE_NAME)) { clearedStageString = "Ending!!"; }
                        scoreButton.SetScoreButtonStatus(true, clearedStageString);

                        //* Total auto score 계산 (for leaderboard)
                        fpClearTime += savedStageInfo.GetFirstClearTime();
                        // The best-play sums use the stage's current clear time and item count;
                        // the first-play sums use the recorded first values.
                        bpClearTime += clearTime;
                        fpUsedItemNum += savedStageInfo.GetFirstUsedItemNum();
                        bpUsedItemNum += usedItemNum;
                        totalItemNum += stageTotalItemNum;
                    }
                    else
                    {
                        scoreButton.SetScoreButtonStatus(false, "Not Completed");
                        if (!targetStageName.Equals(StageManager.ENDING_STAGE_NAME)) { updatableForLboard = false; }
                    }
                }
                else
                {
                    scoreButton.SetScoreButtonStatus(false, "Not Completed");
                    if (!targetStageName.Equals(StageManager.ENDING_STAGE_NAME)) { updatableForLboard = false; }
                }

            }
        }
        UITextManager.ChangeUIText(textWrappers, UITextManager.BASIC_UI_TEXT_FILE_NAME); // Noti UI might have wrong text in certain language setting

        // testMode forces the leaderboard to be available even when stages are uncleared.
        innerLboardButton.SetGameStatus(this, updatableForLboard || testMode);  // Set inner leaderboard panel with updatable condition
        if (updatableForLboard || testMode)
        {
            innerLeaderboardPanel.UpdateMyScore(LeaderboardType.FIRST_PLAY, fpUsedItemNum, totalItemNum, fpClearTime);
            innerLeaderboardPanel.UpdateMyScore(LeaderboardType.BEST_PLAY, bpUsedItemNum, totalItemNum, bpClearTime);
        }

        // update total auto-score
        string totalClearTimeText = (int)bpClearTime / 3600 + "h " + ((int)bpClearTime % 3600) / 60 + "m " + (int)bpClearTime % 60 + "s";
        // The total uses the best-play sums and includes hours; for example, 3725 s becomes 1h 2m
        // 5s.
        totalScoreText.text = "Total Score: " + totalClearTimeText + ", " + bpUsedItemNum + "/" + totalItemNum;
        Debug.Log("LeaderboardPanel has been updated");
    }

    /// <summary>
    /// Stage buttons and the leaderboard button become usable, and the scoreboard tab is disabled
    /// because it is the current view.
    /// </summary>
    public void ShowScoreboard()
    {
        SetButtonsInteractive(true);
        sboardButton.SetInteractive(false);
        anim.SetTrigger("Scoreboard");
        isScoreboardOpened = true;

    }

    /// <summary>
    /// The reverse of ShowScoreboard. It also turns off tap-to-close handling while the leaderboard
    /// is shown.
    /// </summary>
    public void ShowLeaderboard()
    {
        SetButtonsInteractive(false);
        sboardButton.SetInteractive(true);
        anim.SetTrigger("Leaderboard");
        isScoreboardOpened = false;
    }

    public void SetButtonsInteractive(bool interactive)
    {
        foreach (StageScoreButtonHolder scoreButtonHolder in scoreButtonHolderList)
        {
            scoreButtonHolder.SetInteractive(interactive);
        }
        // When interactive is false, this also hides the button's update indicator.
        innerLboardButton.SetInteractive(interactive);
    }

    /// <summary>
    /// Closes in the same order as DelayedActivateUIs. The 8-step wait gives the holders time to
    /// finish closing before the remaining items close and the main panel returns.
    /// </summary>
    public override IEnumerator OpenMainPanelCoroutine()
    {
        SetButtonsInteractive(false);

        sboardText.GetComponent<Animator>().SetTrigger("Fade-out");
        yield return new WaitForSeconds(scoreButtonDelay);
        headerDayText.GetComponent<Animator>().SetTrigger("Close");
        yield return new WaitForSeconds(scoreButtonDelay);
        headerStageText.GetComponent<Animator>().SetTrigger("Close");

        // close with animation each score button holder
        foreach (StageScoreButtonHolder scoreButtonHolder in scoreButtonHolderList)
        {
            yield return new WaitForSeconds(scoreButtonDelay);
            scoreButtonHolder.CloseScoreButtons(scoreButtonDelay);
        }

        yield return new WaitForSeconds(scoreButtonDelay * 8);
        innerLboardButton.GetComponent<Animator>().SetTrigger("Close");

        totalScoreText.GetComponent<Animator>().SetTrigger("Close");
        scoreMayNotEqualText.GetComponent<Animator>().SetTrigger("Close");

        yield return new WaitForSeconds(openMainDelay / 2);
        mainMenuManager.ResumeRandomGlitch();
        mainPanel.gameObject.SetActive(true); // main panel will be SetActive(false) after all the animation are done.
        // Deactivating the panel runs OnDisable, which rebuilds the buttons if an update is
        // pending.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every tap while the scoreboard is open. curScoreButton is cleared so a later tap
    /// does not close it again.
    /// </summary>
    public void ClosePanels()
    {
        innerLboardButton.CloseWarningPanel();
        if (curScoreButton != null)
        {
            curScoreButton.CloseScorePanel();
        }
        curScoreButton = null;
    }

    public void SetShouldUpdate(bool shouldUpdate) {
        this.shouldUpdate = shouldUpdate;
    }
}
