/*
 * Sets up and runs the main menu scene: Awake seeds default saved settings, makes sure a first
 * stage entry exists, applies the saved or system language, recolours the logo and text when the
 * ending has been played, and on a first opening starts sign-in and may schedule a rating prompt.
 * Sign-in success flows into UpdateStageInfo, which syncs stage data and then calls
 * OnLocalStageInfoListUpdated to refresh panels and colours. The close, rate and language panels
 * all share closeOverlayPanel and the camera blur, so each one hides the others before it opens.
 * Escape backs out of whichever main panel is active before it opens the close panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Provides behaviour of the main scene.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public static float SCREEN_WIDTH = 1080;
    /// <summary>
    /// Worked once, at type initialization, from SCREEN_WIDTH: 1080 / 25 = 43.2. Assigning
    /// SCREEN_WIDTH later does not update this value.
    /// </summary>
    public static float PANEL_MOVE_AMOUNT = (SCREEN_WIDTH / 25);
    public static int TARGET_FPS_ANDROID = 60;
    public static int TARGET_FPS_IOS = 60;

    // UI Camera
    public float glitchIntensity;
    /// <summary>
    /// Random glitching is only started in Awake when both glitchIntensity and glitchActiveTime are
    /// above zero; glitchWaitTime is passed through unchecked.
    /// </summary>
    public float glitchActiveTime;
    public float glitchWaitTime;
    UICameraManager UICM;

    // Settings Panel
    public GameObject languagePanel;

    // Texts of Main UIs
    public UITextManager UITM;

    // Sound Effects
    public AudioSource UIPositiveASRC;
    public AudioSource UINegativeASRC;
    public AudioSource UISelectionASRC;

    // Close panels
    public GameObject closePanel;
    public GameObject closeOverlayPanel;
    /// <summary>
    /// Tracks whether the close panel is showing; the Escape key in Update flips the request based
    /// on this flag.
    /// </summary>
    bool isClosePanelActive;

    // Rate panel
    public GameObject ratePanel;
    bool isRatePanelActive;

    /// <summary>
    /// Holds the camera's random-glitch flag between PauseRandomGlitch and ResumeRandomGlitch so
    /// that resuming restores the earlier state rather than forcing it on.
    /// </summary>
    bool lastCanRandomGlitch = true;

    // Main Buttons
    public MainPanelButton lboardMainButton;
    public MainPanelButton playMainButton;
    public MainPanelButton howToMainButton;
    public MainPanelButton settingsMainButton;
    public ScoreboardButton sboardButton;
    public Button howToBackButton;

    public Color allClearColor;
    public List<GameObject> allClearColorObjectList;
    /// <summary>
    /// Colours captured in Awake before any recolouring, so UpdateMainSceneColor(false) can put
    /// each object back to its scene colour.
    /// </summary>
    Dictionary<GameObject, Color> allClearColorObjectDict;
    
    public string firstStageName;

    public LeaderboardPanel leaderboardPanel;
    public PlayPanel playPanel;

    /// <summary>
    /// Filled from the ENDING_PLAYED key, not from IS_ALL_CLEARED.
    /// </summary>
    [HideInInspector]
    public bool isAllCleared;

    private void Awake()
    {
        Application.targetFrameRate = TARGET_FPS_ANDROID;

        // Prepare saved userdata
        List<StageInfo> stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);

        // An uncleared entry for firstStageName is added to the saved list when StageInfo.Equals
        // finds no match, so the first stage is always present to play.
        StageInfo firstStageInfo = new StageInfo();
        firstStageInfo.SetIsCleared(false);
        firstStageInfo.SetStageName(firstStageName);

        if (!stageInfoList.Exists(x => x.Equals(firstStageInfo)))
        {
            stageInfoList.Add(firstStageInfo);

            SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, stageInfoList);
            // The update time is stamped together with the list change, in UTC, through
            // GetCurrentTime.
            PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, SaveAndLoad.GetCurrentTime());
        }
        
        // Requires a scene object named exactly "UI Camera" that carries a UICameraManager; every
        // blur and glitch call in this class goes through this reference.
        UICM = GameObject.Find("UI Camera").GetComponent<UICameraManager>();

        // UI Camera effects
        if (glitchIntensity > 0f && glitchActiveTime > 0f)
            UICM.RandomlyActivateGlitch(glitchIntensity, glitchActiveTime, glitchWaitTime);

        // Set language
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);

        Debug.Log("Current Language: " + localization);

        // A null or empty saved value falls back to the device language; ChangeLocalization then
        // saves the result, so later loads find it stored.
        if (string.IsNullOrEmpty(localization))
            localization = SaveAndLoad.GetLocalizationFromSystemLang();

        ChangeLocalization(localization);

        // LoadDeserializedValue returns null for a missing key, so sound effects default to the
        // string "true" on the first run.
        if (SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX) == null)
            SaveAndLoad.SaveSerialized(SaveAndLoad.ENABLE_SFX, "true");

        if (!PlayerPrefs.HasKey(SaveAndLoad.LATEST_UPDATE_TIME))
        {
            PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, SaveAndLoad.GetCurrentTime());
        }

        if (!PlayerPrefs.HasKey(SaveAndLoad.IS_ALL_CLEARED))
        {
            PlayerPrefs.SetInt(SaveAndLoad.IS_ALL_CLEARED, 0);
        }

        if (!PlayerPrefs.HasKey(SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED))
        {
            PlayerPrefs.SetInt(SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED, 0);
            Debug.Log("SetInt - First_LBOARD_TO_BE_UPDATED: " + 0);
        }

        if (!PlayerPrefs.HasKey(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED))
        {
            PlayerPrefs.SetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED, 0);
            Debug.Log("SetInt - BEST_LBOARD_TO_BE_UPDATED: " + 0);
        }

        // Only an exact 1 counts as played; the default 0 covers a missing key.
        isAllCleared = (PlayerPrefs.GetInt(SaveAndLoad.ENDING_PLAYED, 0) == 1) ? true : false;
        allClearColorObjectDict = new Dictionary<GameObject, Color>();

        // Objects named "Logo Cube" are read through SpriteRenderer; others need an Image or a
        // Text. An object with none of these is left out of the dictionary, and
        // UpdateMainSceneColor skips it through the same branch order, so no lookup fails.
        foreach (GameObject go in allClearColorObjectList)
        {
            if (go.name.Equals("Logo Cube"))
            {
                allClearColorObjectDict[go] = go.GetComponent<SpriteRenderer>().color;
            }
            else if (go.GetComponent<Image>())
            {
                allClearColorObjectDict[go] = go.GetComponent<Image>().color;
            }
            else if (go.GetComponent<Text>())
            {
                allClearColorObjectDict[go] = go.GetComponent<Text>().color;
            }
        }
        
        // Update texts based on levels and values loaded before
        UpdateMainSceneColor(isAllCleared);

        // Pop up dialog or do some special contents only if it's main menu initialization
        if (PlayerPrefs.GetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 1) == 1)
        {
            // Check if network is connected
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // With no network, only the warning is shown; sign-in and the rating prompt are
                // both skipped for this opening.
                CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE
                    , CloudNotification.GetInstance().GetNotiString("INTERNET_NOT_CONNECTED"), CloudNotificationLength.NORMAL);
                Debug.Log("Internet Not Connected");
            }
            else
            {
                CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.IDLE
                    , CloudNotification.GetInstance().GetNotiString("LOG_IN_START"), CloudNotificationLength.NORMAL);
                // Sign-in runs asynchronously; UpdateStageInfo receives the result and carries on
                // with the stage-data sync.
                GPGSManager.GetInstance().GetAuthenticated(UpdateStageInfo);

                // The rating prompt shows at most once: RATE_POPPED_UP is set to 1 before it is
                // scheduled, so later openings skip it.
                if (PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED, 0) == 1 && PlayerPrefs.GetInt(SaveAndLoad.RATE_POPPED_UP, 0) == 0)
                {
                    PlayerPrefs.SetInt(SaveAndLoad.RATE_POPPED_UP, 1);
                    // Invoke finds the method by its name string, so renaming PopUpRatePanel stops
                    // the prompt without a compile error. The 2 second delay lets the sign-in
                    // notice appear first.
                    Invoke("PopUpRatePanel", 2f);
                }
            }
        }
        else
        {
            // When the flag is not 1, it is set back to 1, so the next load of this scene runs the
            // branch above.
            PlayerPrefs.SetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 1);
        }

        // Post pending leaderboard scores
        int lboardType = -1;

        // Pending flags combine into one request: FIRST only gives FIRST_PLAY, BEST only gives
        // BEST_PLAY, and both give BOTH. When neither flag is 1, the value stays -1 and nothing is
        // posted.
        if (PlayerPrefs.GetInt(SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED, 0) == 1)
            lboardType = (int)LeaderboardType.FIRST_PLAY;
        if (PlayerPrefs.GetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED, 0) == 1)
            lboardType = (lboardType == (int)LeaderboardType.FIRST_PLAY) ? (int)LeaderboardType.BOTH : (int)LeaderboardType.BEST_PLAY;

        if (lboardType != -1)
        {
            GPGSManager gpgsManager = GPGSManager.GetInstance();

            // Scores are posted only when this check returns true; otherwise the pending flags
            // stay set for a later opening.
            if (gpgsManager.GetAuthenticated(false))
            {
                gpgsManager.PostScore(lboardType, stageInfoList);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape asks for the opposite of the close panel's current state; ChangeClosePanelStatus
        // first uses the request to back out of any active panel.
        if (Input.GetKeyUp(KeyCode.Escape))
            ChangeClosePanelStatus(!isClosePanelActive);
    }

    // Changes texts of the game to certain language
    // Saves the language which the user has set
    public void ChangeLocalization(string localization)
    {
        SaveAndLoad.SaveSerialized(SaveAndLoad.LOCALIZATION, localization);

        UITextManager.ChangeUIText(UITM.basicUITextList, UITextManager.BASIC_UI_TEXT_FILE_NAME);

        // Scenes with no secondary text list skip the second text file.
        if (UITM.subUITextList.Count > 0)
        {
            UITextManager.ChangeUIText(UITM.subUITextList, UITM.subUITextFileName);
        }

        // Button highlighting follows the value just saved, which also happens when Awake applies
        // the startup language.
        languagePanel.GetComponent<LanguagePanel>().ResetLanguageButtons(localization);

        // Set scores/stagenames/flavorTexts corresponding to each language
        playPanel.SetStageStatusAll();

        // Notification
        CloudNotification.GetInstance().ChangeLocalization(localization);
    }

    // Loads the scene with given scene title
    public void LoadSelectedScene(string sceneTitle)
    {
        SceneLoadingCanvas.LoadScene(sceneTitle);
    }

    public void PlayUIPositiveSound()
    {
        UIPositiveASRC.Play();
    }

    public void PlayUINegativeSound()
    {
        UINegativeASRC.Play();
    }

    public void PlayUISelectionSound()
    {
        UISelectionASRC.Play();
    }

    public void PauseRandomGlitch()
    {
        // Calls must be paired: a second pause before a resume would store false, and the resume
        // would then leave glitching off.
        lastCanRandomGlitch = UICM.canRandomGlitch;
        UICM.canRandomGlitch = false;
    }

    public void ResumeRandomGlitch()
    {
        UICM.canRandomGlitch = lastCanRandomGlitch;
    }

    /// <summary>
    /// Handles back navigation in priority order: an open close panel is shut, then the first
    /// active, interactive button is clicked, from the scoreboard, leaderboard, play and how-to
    /// back buttons to the how-to and settings buttons. Only when none applies and open is true
    /// does the close panel appear. A false request with nothing open still runs this chain.
    /// </summary>
    public void ChangeClosePanelStatus(bool open)
    {
        // If there's a panel opened that should be closed first
        if (isClosePanelActive && !open)
        {
            UICM.DisableBlur();
            closePanel.SetActive(false);
            closeOverlayPanel.SetActive(false);
            isClosePanelActive = false;

            return;
        }

        if (sboardButton.isActiveAndEnabled && sboardButton.isInteractive)
        {
            sboardButton.OnButtonClicked();
        }
        else if (lboardMainButton.isActiveAndEnabled && lboardMainButton.isInteractive)
        {
            // Leaderboard sub-panels are closed before its main button toggles, so none stay open
            // behind it.
            leaderboardPanel.ClosePanels();
            lboardMainButton.OnButtonClicked();
        }
        else if (playMainButton.isActiveAndEnabled && playMainButton.isInteractive)
        {
            playMainButton.OnButtonClicked();
        }
        else if (howToBackButton.isActiveAndEnabled && howToBackButton.interactable)
        {
            howToBackButton.onClick.Invoke();
        }
        else if (howToMainButton.isActiveAndEnabled && howToMainButton.isInteractive)
        {
            howToMainButton.OnButtonClicked();
        }
        else if (settingsMainButton.isActiveAndEnabled && settingsMainButton.isInteractive)
        {
            settingsMainButton.OnButtonClicked();
        }
        else
        {
            if (open)
            {
                // Rate and language panels are hidden first because they share closeOverlayPanel
                // and the blur with this panel.
                ChangeRatePanelStatus(false);
                ChangeLanguagePanelStatus(false);
                UICM.EnableBlur();
                closePanel.SetActive(true);
                closeOverlayPanel.SetActive(true);
                isClosePanelActive = true;
            }
        }
    }

    public void OnCloseButtonClicked()
    {
        Application.Quit();
    }

    // Sets user data locally based on both local data and server data
    // If the signed-in social account has changed, resets local userdata
    public void UpdateStageInfo(bool result)
    {
        if (result)
        {
            string serverId = string.Empty;
            serverId = GPGSManager.GetInstance().GetSocialID();
            
            if (!PlayerPrefs.HasKey(SaveAndLoad.SOCIAL_USER_ID)
                || PlayerPrefs.GetString(SaveAndLoad.SOCIAL_USER_ID).Equals(string.Empty))
            {
                Debug.Log("New Social ID: " + serverId);
                PlayerPrefs.SetString(SaveAndLoad.SOCIAL_USER_ID, serverId);

                CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE,
                    Social.localUser.userName + CloudNotification.GetInstance().GetNotiString("LOG_IN_SUCCESS_FIRST"), CloudNotificationLength.NORMAL);
            }
            else if (!serverId.Equals(string.Empty) && !PlayerPrefs.GetString(SaveAndLoad.SOCIAL_USER_ID).Equals(serverId))
            {
                // Switching accounts discards the previous account's local progress before
                // syncing, so stage data doesn't carry across accounts.
                Debug.Log("Different Social ID: " + PlayerPrefs.GetString(SaveAndLoad.SOCIAL_USER_ID) + " / " + serverId);
                PlayerPrefs.SetString(SaveAndLoad.SOCIAL_USER_ID, serverId);

                // Reset local userdata
                List<StageInfo> resetStageInfoList = new List<StageInfo>();

                StageInfo firstStageInfo = new StageInfo();
                firstStageInfo.SetIsCleared(false);
                firstStageInfo.SetStageName(firstStageName);

                resetStageInfoList.Add(firstStageInfo);

                SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, resetStageInfoList);
                PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, SaveAndLoad.GetCurrentTime());

                CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE,
                    Social.localUser.userName + CloudNotification.GetInstance().GetNotiString("LOG_IN_SUCCESS_FIRST"), CloudNotificationLength.NORMAL);
            }
            else
            {
                Debug.Log("Same Social ID: " + PlayerPrefs.GetString(SaveAndLoad.SOCIAL_USER_ID));

                CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE,
                    Social.localUser.userName + CloudNotification.GetInstance().GetNotiString("LOG_IN_SUCCESS_AGAIN"), CloudNotificationLength.NORMAL);
            }

            // Reloaded here rather than reused, so the list reflects any reset above before it is
            // passed to OpenSavedGame; OnLocalStageInfoListUpdated runs when that completes.
            List<StageInfo> stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
            GPGSManager.GetInstance().OpenSavedGame(SaveAndLoad.STAGE_INFO_PACKAGE, stageInfoList, true, OnLocalStageInfoListUpdated);
        }
        else
        {
            CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE,
                    CloudNotification.GetInstance().GetNotiString("LOG_IN_FAILED"), CloudNotificationLength.NORMAL);
        }
    }
    
    public void PopUpRatePanel()
    {
        ChangeRatePanelStatus(true);
    }

    /// <summary>
    /// Opening closes the other overlays first, as they share the blur and closeOverlayPanel;
    /// closing always turns both off.
    /// </summary>
    public void ChangeRatePanelStatus(bool open)
    {
        if (open)
        {
            ChangeClosePanelStatus(false);
            ChangeLanguagePanelStatus(false);
            UICM.EnableBlur();
            ratePanel.SetActive(true);
            closeOverlayPanel.SetActive(true);
        }
        else
        {
            UICM.DisableBlur();
            ratePanel.SetActive(false);
            closeOverlayPanel.SetActive(false);
        }
    }

    public void OnRateOkButtonClicked()
    {
        ChangeRatePanelStatus(false);
        // The panel is hidden before the URL, built from Application.identifier, is opened.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// true paints every listed object with allClearColor; false restores the colours captured in
    /// Awake. The branch order must match Awake's so that each dictionary lookup finds its key.
    /// </summary>
    public void UpdateMainSceneColor(bool endingPlayed)
    {
        foreach(GameObject go in allClearColorObjectList)
        {
            if (go.name.Equals("Logo Cube"))
            {
                go.GetComponent<SpriteRenderer>().color = (endingPlayed) ? allClearColor : allClearColorObjectDict[go];
            }
            else if (go.GetComponent<Image>())
            {
                go.GetComponent<Image>().color = (endingPlayed) ? allClearColor : allClearColorObjectDict[go];
            }
            else if (go.GetComponent<Text>())
            {
                go.GetComponent<Text>().color = (endingPlayed) ? allClearColor : allClearColorObjectDict[go];
            }
        }
    }

    // After stage info data updated, reset score texts
    public void OnLocalStageInfoListUpdated()
    {
        // Stage texts, score buttons and colours are rebuilt from the data just saved, as the
        // ending flag may have changed during the sync.
        playPanel.SetStageStatusAll();
        leaderboardPanel.InitializeScoreButtons();

        UpdateMainSceneColor(PlayerPrefs.GetInt(SaveAndLoad.ENDING_PLAYED, 0) == 1);
    }

    // Do GetAuthenticated before showing achievements
    public void OnAchvButtonClicked()
    {
        PlayUIPositiveSound();
        GPGSManager.GetInstance().GetAuthenticated(OnAchvCallbackReceived);
    }

    // Show achievement UI if the result of GetAuthenticated is true
    public void OnAchvCallbackReceived(bool success, bool prevAuthenticated)
    {
        if (success)
        {
            GPGSManager.GetInstance().ShowAchievement();
            // A sign-in that happens only now also needs the stage-data sync that Awake would
            // otherwise have started.
            if (!prevAuthenticated)
            {
                UpdateStageInfo(success);
            }
        }
        else
        {
            CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE,
                CloudNotification.GetInstance().GetNotiString("AUTHENTICATION_FAILED"), CloudNotificationLength.NORMAL);
        }
    }

    public void OnLanguageButtonClicked()
    {
        PlayUIPositiveSound();
        ChangeLanguagePanelStatus(true);
    }

    // Change status of languagePanel
    public void ChangeLanguagePanelStatus(bool open)
    {
        if (open)
        {
            // The close and rate panels are dismissed first, so only one overlay panel shows at a
            // time.
            ChangeClosePanelStatus(false);
            ChangeRatePanelStatus(false);
            UICM.EnableBlur();
            languagePanel.SetActive(true);
            closeOverlayPanel.SetActive(true);
        }
        else
        {
            UICM.DisableBlur();
            languagePanel.SetActive(false);
            closeOverlayPanel.SetActive(false);
        }
    }

    // Change status of language button and actual language of the game
    public void OnLanguageButtonClicked(LanguageSelectionButton btn)
    {
        PlayUISelectionSound();
        // Texts change before the panel closes, so the new language applies as soon as the panel
        // is hidden.
        ChangeLocalization(btn.language);
        ChangeLanguagePanelStatus(false);
    }
}
