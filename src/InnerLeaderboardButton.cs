/*
 * Drives the in-menu leaderboard button. It tints its image and text on press. On a release inside
 * the button it does one of two things: if the status set by SetGameStatus is not all-cleared, it
 * shows the warning panel; otherwise it checks the connection, authenticates through GPGSManager
 * and requests both leaderboards. Each loaded board goes to InnerLeaderboardPanel, which calls
 * OnLboardScrollviewUpdated once both scroll views are built, and that call shows the leaderboard
 * on the LeaderboardPanel. While a request is pending the button is non-interactive, so further
 * presses are ignored until a success or failure path re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class InnerLeaderboardButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Stays false until SetGameStatus is called, so until then a click only opens the warning
    /// panel.
    /// </summary>
    private bool isAllCleared;
    public GameObject warningPanel;
    public InnerLeaderboardPanel innerLboardPanel;
    private LeaderboardPanel leaderboardPanel;
    private LoadingLboardState loadingLboardState;
    private MainMenuManager mainMenuManager;
    public Image image;
    public Text text;
    public Color idleColor;
    public Color pressedColor;
    public Color disabledColor;
    public GameObject lboardUpdateIndicator2;
    public bool isInteractive = true;
    /// <summary>
    /// Lets a release count as a click only while the pointer is still over the button. Enter and
    /// exit update it only while the button is interactive.
    /// </summary>
    private bool isInside;
    /// <summary>
    /// When set, OnAuthenticated opens the leaderboard at once, whatever the authentication result
    /// and before any board has loaded.
    /// </summary>
    public bool superTestMode;

    private void Awake()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
    }

    /// <summary>
    /// LeaderboardPanel.InitializeScoreButtons calls this. leaderboardPanel stays null until then,
    /// and OnAuthenticated and OnLboardScrollviewUpdated both dereference it.
    /// </summary>
    public void SetGameStatus(LeaderboardPanel leaderboardPanel, bool isAllCleared) {
        this.leaderboardPanel = leaderboardPanel;
        this.isAllCleared = isAllCleared;
    }

    private void OnEnable()
    {
        SetInteractive(true);
        // The update indicator appears only for an all-cleared game whose flag has not yet been
        // set to 1 by an earlier click.
        if (isAllCleared && PlayerPrefs.GetInt(SaveAndLoad.LBOARD_UPDATE_CHECKED_2, 0) == 0)
        {
            lboardUpdateIndicator2.SetActive(true);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isInteractive) { return; }
        image.color = pressedColor; text.color = pressedColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isInteractive) { return; }
        if (!isInside)
        {
            isInside = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isInteractive) { return; }
        if (isInside)
        {
            isInside = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isInteractive) { return; }
        // Colours reset on every release, but the click only counts if the pointer is still
        // inside, so dragging off the button cancels it.
        image.color = idleColor; text.color = idleColor;
        if (isInside)
        {
            if (isAllCleared)
            {
                if (PlayerPrefs.GetInt(SaveAndLoad.LBOARD_UPDATE_CHECKED_2, 0) == 0)
                {
                    PlayerPrefs.SetInt(SaveAndLoad.LBOARD_UPDATE_CHECKED_2, 1);
                }
                if (lboardUpdateIndicator2.activeInHierarchy)
                {
                    lboardUpdateIndicator2.SetActive(false);
                }

                // Disabling before the asynchronous sign-in stops repeated taps from starting
                // duplicate requests; the offline branch below re-enables the button at once.
                SetInteractive(false);
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, CloudNotification.GetInstance().GetNotiString("INTERNET_NOT_CONNECTED"), CloudNotificationLength.NORMAL);
                    Debug.Log("Internet Not Connected");
                    SetInteractive(true);
                }
                else
                {
                    GPGSManager.GetInstance().GetAuthenticated(OnAuthenticated);
                }
            }
            else
            {
                warningPanel.SetActive(true);
            }
            mainMenuManager.PlayUIPositiveSound();
        }
    }

    public void CloseWarningPanel()
    {
        warningPanel.SetActive(false);
    }

    public void SetInteractive(bool interactive)
    {
        isInteractive = interactive;
        if (isInteractive)
        {
            image.color = idleColor;
            text.color = idleColor;
        }
        else
        {
            image.color = disabledColor;
            text.color = disabledColor;
            if (lboardUpdateIndicator2.activeInHierarchy)
            {
                lboardUpdateIndicator2.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets loadingLboardState to IDLE so a failure from an earlier attempt does not drop this
    /// round's callbacks. The two LoadLeaderboard requests each return through OnLeaderboardLoaded.
    /// UpdateStageInfo runs only when this sign-in is new, that is, when prevAuthenticated is
    /// false.
    /// </summary>
    public void OnAuthenticated(bool authenticated, bool prevAuthenticated) {
        if (authenticated) {
            CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.IDLE, CloudNotification.GetInstance().GetNotiString("LOAD_LBOARD_START"), CloudNotificationLength.NORMAL);
            Debug.Log("Leaderboard Update - Start");
            loadingLboardState = LoadingLboardState.IDLE;
            GPGSManager.GetInstance().LoadLeaderboard(LeaderboardType.FIRST_PLAY, OnLeaderboardLoaded);
            GPGSManager.GetInstance().LoadLeaderboard(LeaderboardType.BEST_PLAY, OnLeaderboardLoaded);
            if (!prevAuthenticated) {
                mainMenuManager.UpdateStageInfo(authenticated);
            }
        } else {
            CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, CloudNotification.GetInstance().GetNotiString("AUTHENTICATION_FAILED"), CloudNotificationLength.NORMAL);
            Debug.Log("Authentication Failed");
            SetInteractive(true);
        }

        if (superTestMode) {
            leaderboardPanel.ShowLeaderboard();
            SetInteractive(true);
        }
    }

    /// <summary>
    /// The first invalid result sets FAILED, so the other board's later callback returns at the top
    /// and only one failure notification is shown. A valid result is passed to the panel, which
    /// then loads user profiles.
    /// </summary>
    public void OnLeaderboardLoaded(LeaderboardType type, LeaderboardScoreData data) {
        if (loadingLboardState == LoadingLboardState.FAILED) { return;}
        if (data.Valid)
        {
            if (type == LeaderboardType.FIRST_PLAY)
            {
                innerLboardPanel.UpdateLboardScrollview(LeaderboardType.FIRST_PLAY, data);
                Debug.Log("OnLeaderboardLoaded - FP: " + data.Scores.Length);
            }
            else
            {
                innerLboardPanel.UpdateLboardScrollview(LeaderboardType.BEST_PLAY, data);
                Debug.Log("OnLeaderboardLoaded - BP: " + data.Scores.Length);
            }
            isInteractive = true;
        }
        else
        {
            loadingLboardState = LoadingLboardState.FAILED;
            CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, CloudNotification.GetInstance().GetNotiString("LOAD_LBOARD_FAILED"), CloudNotificationLength.NORMAL);
            SetInteractive(true);
        }
    }

    /// <summary>
    /// Called by InnerLeaderboardPanel after its second scroll view finishes. The button is
    /// re-enabled either way, but the leaderboard opens only on success.
    /// </summary>
    public void OnLboardScrollviewUpdated(bool success) {
        SetInteractive(true);
        if (success) {
            leaderboardPanel.ShowLeaderboard();
        }
    }
}
