/*
 * Handles the shared run-time work of a stage scene, with each stage subclass supplying the
 * abstract After… hooks. Awake caches canvas images, the UI camera manager and sibling components,
 * and records the active scene as the latest played stage, and Update lets Escape open or close
 * the home panel. On a clear, SaveResult builds a StageInfo from the item shelf and elapsed time,
 * merges it into the saved list, and may push it to the cloud, the leaderboards and achievements.
 * ShowGoalPanel then displays the result and reads the clearTime that SaveResult stored, so
 * SaveResult must run first. The blink coroutines toggle a target's visual components and end by
 * calling AfterGameObjectBlinked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public abstract class StageManager : MonoBehaviour
{
    public static float GAME_CLEAR_NOTICE_DELAY = 0.8f;
    /// <summary>
    /// SaveResult compares the active scene name with this to detect the first clear of the whole
    /// playable run.
    /// </summary>
    public static string LAST_PLAYABLE_STAGE_NAME = "Stage806"; // 05-22
    public static string ENDING_STAGE_NAME = "Stage807";        // 05-22

    /// <summary>
    /// An empty string or "Main Scene" means no next stage gets unlocked in SaveResult; a null
    /// value would throw at its Equals call.
    /// </summary>
    public string nextStageName;
    public GameObject goalCanvas;
    /// <summary>
    /// Filled in Awake with the Images of the viewport, each item-shelf slot and the hint button,
    /// in that order.
    /// </summary>
    public List<Image> imageList;
    public bool onEvent;
    public Achievement achievement;

    protected ItemShelf itemShelf;
    protected UICameraManager UICM;
    protected float startTime;
    protected float clearTime;

    /// <summary>
    /// Only read in this class: it decides whether Escape, ShowGoalPanel and SetButtonInteractable
    /// close the home panel.
    /// </summary>
    public bool isHomePanelActive;
    HomeManager homeManager;
    ScreenTouch screenTouch;

    /// <summary>
    /// Gates the Escape shortcut; ShowGoalPanel clears it and SetButtonInteractable mirrors its
    /// argument into it.
    /// </summary>
    public bool canOpenHomePanel = true;    // 05-02
    
    // 2023-08-04 Stage 703
    public int lboardTestMode = -1;

    /// <summary>
    /// Every lookup is by GameObject name, so renaming a scene object silently drops it from these
    /// caches.
    /// </summary>
    private void Awake()
    {
        imageList = new List<Image>(); //visual components of canvas

        //viewport canvas, 애니메이션함수 이벤트는 2d renderers는 작동 안하기 때문에 canvas visual component 가져옴.
        if (GameObject.Find("Viewport Center"))
        {
            // Canvas Images are gathered because animation events do not work on 2D renderers, as
            // the note above says.
            imageList.Add(GameObject.Find("Viewport Center").GetComponent<Image>());
        }

        //ItemShelf
        if (GameObject.Find("Item Shelf"))
        {
            for (int i = 0; i < GameObject.Find("Item Shelf").transform.childCount; i++)
            {
                // A shelf child without an Image adds a null entry to the list.
                imageList.Add(GameObject.Find("Item Shelf").transform.GetChild(i).GetComponent<Image>());
            }
        }

        //hint button canvas
        if (GameObject.Find("Hint Button"))
        {
            imageList.Add(GameObject.Find("Hint Button").GetComponent<Image>());
        }

        //카메라
        UICM = GameObject.Find("UI Camera").GetComponent<UICameraManager>();


        //Save latest stage
        PlayerPrefs.SetString(SaveAndLoad.LATEST_PLAYED_STAGE, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        //HomeManager getComponent
        if (GetComponent<HomeManager>())
        {
            // homeManager and screenTouch stay null unless the components sit on this same object;
            // Update and ShowGoalPanel use them without checks.
            homeManager = GetComponent<HomeManager>();
        }

        //ScreenTouch getComponent
        if (GetComponent<ScreenTouch>())
        {
            screenTouch = GetComponent<ScreenTouch>();
        }
    }

    private void Update()
    {
        // GetKeyUp fires once per release, so holding Escape does not toggle the panel repeatedly.
        if (Input.GetKeyUp(KeyCode.Escape) && canOpenHomePanel)
        {
            if (isHomePanelActive) // Home Panel이 열려있을 때
            {
                homeManager.OnHomeOverlayPanelClicked(); // Home Panel 닫기
            } else if (screenTouch.isTouchEnabled) {
                homeManager.OnHomeButtonClicked(); // Home Panel 열기
            }
        }
    }

    //Save game result
    public bool SaveResult()
    {
        // Set whenever the saved list gains or replaces an entry; the return value also drives the
        // cloud save and the new-record label.
        bool isNewScore = false;

        // Create new StageInfo
        StageInfo stageInfo = new StageInfo();
        stageInfo.SetIsCleared(true);
        string stageName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        stageInfo.SetStageName(stageName);

        // firstCleared is true only on the very first clear of the last playable stage;
        // isLastPlayableStageCleared picks the leaderboard set.
        bool firstCleared = false;
        bool isLastPlayableStageCleared = false;

        // 05-22 : 마지막 스테이지를 깬 경우
        if (stageName.Equals(LAST_PLAYABLE_STAGE_NAME) && PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED, 0) == 0)
        {
            // The IS_ALL_CLEARED == 0 check above lets this block run once; replays of the last
            // stage skip it.
            PlayerPrefs.SetInt(SaveAndLoad.IS_ALL_CLEARED, 1);
            firstCleared = true;
            PlayerPrefs.SetInt(SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED, 1);
            isLastPlayableStageCleared = true;
            PlayerPrefs.SetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED, 1);
            Debug.Log("SetInt - First_LBOARD_TO_BE_UPDATED: " + 1);
            Debug.Log("SetInt - BEST_LBOARD_TO_BE_UPDATED: " + 1);
        }

        // Add total ItemNum
        if (itemShelf == null)
        {
            // Looked up lazily, as nothing else in this class assigns itemShelf before this point.
            itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();
        }
        stageInfo.SetTotalItemNum(itemShelf.GetTotalItemNum());

        // Add usedItem
        int usedItemNum = itemShelf.GetUsedItemNum();
        stageInfo.SetUsedItemNum(usedItemNum);

        // Add clearTime
        clearTime = (Time.time - startTime);
        // Kept in a field for ShowGoalPanel; startTime is never assigned in this class, so it must
        // be set before this call for the time to cover only the stage.
        stageInfo.SetClearTime(clearTime);


        // Deserialize stageInfoList
        List<StageInfo> stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);

        // 05-02
        if (stageInfoList.Exists(x => x.Equals(stageInfo))) // 게임 결과 정보가 이미 있는 경우
        {
            bool isBest = false;
            bool isFirstPlay = false;
            StageInfo previousStageInfo = stageInfoList.Find(x => x.Equals(stageInfo));
            // An uncleared entry is the placeholder the next-stage block below adds, so clearing
            // an unlocked stage the first time takes this branch.
            if (!previousStageInfo.GetIsCleared()) // 직전에 깨지 않은 경우 -> 새로 깸
            {
                isBest = true;
                isFirstPlay = true;
            }
            else if (previousStageInfo.GetUsedItemNum() > stageInfo.GetUsedItemNum()) // 직전보다 UsedItemNum이 적은 경우 -> Best Score 경신
            {
                isBest = true;
            }
            else if (previousStageInfo.GetUsedItemNum() == stageInfo.GetUsedItemNum()
                  && previousStageInfo.GetClearTime() > stageInfo.GetClearTime()) // 직전보다 UsedItemNum이 같고 clearTime이 적은 경우 -> Best Score 경신
            {
                isBest = true;
            }

            if (isFirstPlay) // StageInfo의 FirstClearTime & FirstUsedItemNum 설정
            {
                stageInfo.SetFirstClearTime(clearTime);
                stageInfo.SetFirstUsedItemNum(itemShelf.GetUsedItemNum());
            }
            else
            {
                // A repeat clear carries the first-clear stats forward; if it is not a best, this
                // stageInfo is discarded anyway.
                stageInfo.SetFirstClearTime(previousStageInfo.GetFirstClearTime());
                stageInfo.SetFirstUsedItemNum(previousStageInfo.GetFirstUsedItemNum());
            }

            if (isBest) // Best Score인 경우 덮어쓰기
            {
                // Replacing rather than editing keeps one entry per stage, matched by
                // StageInfo.Equals.
                stageInfoList.Remove(previousStageInfo);
                stageInfoList.Add(stageInfo);

                // 새로운 점수 플래그
                isNewScore = true;

                int isAllCleared = PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED, 0);
                // Once everything is cleared, a best on any stage sets this true and so triggers a
                // leaderboard post below.
                isLastPlayableStageCleared = isAllCleared == 1;
                PlayerPrefs.SetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED, isAllCleared);
                Debug.Log("SetInt - BEST_LBOARD_TO_BE_UPDATED: " + isAllCleared);
            }
        } else
        {
            // No saved entry exists, so this clear counts as both the first and the best result.
            stageInfo.SetFirstClearTime(clearTime);
            stageInfo.SetFirstUsedItemNum(itemShelf.GetUsedItemNum());
            stageInfoList.Add(stageInfo);

            // 새로운 점수 플래그
            isNewScore = true;
        }

        // Check if there's next stage
        if (!nextStageName.Equals(string.Empty) && !nextStageName.Equals("Main Scene")) {
            // Create new StageInfo
            StageInfo nextStageInfo = new StageInfo();
            nextStageInfo.SetIsCleared(false);
            nextStageInfo.SetStageName(nextStageName);

            // Duplicate Check
            if (!stageInfoList.Exists(x => x.Equals(nextStageInfo))) {
                // Only added when missing, so an already cleared entry for the next stage is never
                // reset to uncleared.
                stageInfoList.Add(nextStageInfo);

                // 새로운 점수 플래그
                isNewScore = true;
            }
        }

        // Serialize & Save stageInfoList
        SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, stageInfoList);

        // Save current time
        string curTime = SaveAndLoad.GetCurrentTime();
        // The local save time is written even when nothing changed in the list.
        PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, curTime);
        Debug.Log("Local stage info updated: " + curTime);

        //////////////////// Save result to the cloud ↓

        bool isLoggedIn = PlayerPrefs.GetInt(SaveAndLoad.LOGGED_IN, 1) == 1 ? true : false;
        bool isInternetReachable = Application.internetReachability != NetworkReachability.NotReachable ? true : false;

        // LOGGED_IN defaults to 1 when the key was never written, so a fresh install counts as
        // logged in.
        if (isInternetReachable && isLoggedIn) // 로그인 상태 && 네트워크 연결 상태인 경우
        {
            if (isNewScore) // 최초 클리어 || Best Score 경신인 경우
            {
                // The cloud copy is only rewritten when the local list changed.
                GPGSManager.GetInstance().OpenSavedGame(SaveAndLoad.STAGE_INFO_PACKAGE, stageInfoList, false);
            }

            if (firstCleared || isLastPlayableStageCleared || lboardTestMode != -1) // 05-23 : 첫 클리어 || 마지막 플레이 가능 스테이지를 클리어한 경우 리더보드 업데이트
            {
                // Leaderboard set: BOTH for the first clear of the last playable stage, BEST_PLAY for
                // a later best on it once all stages are cleared, FIRST_PLAY otherwise;
                // lboardTestMode, when not -1, overrides all of these.
                int lboardSetNo = (int)LeaderboardType.FIRST_PLAY;
                if (isLastPlayableStageCleared)
                {
                    lboardSetNo = firstCleared ? (int)LeaderboardType.BOTH : (int)LeaderboardType.BEST_PLAY;
                }
                // for Stage 703 test
                if (lboardTestMode != -1)
                {
                    lboardSetNo = lboardTestMode;
                }

                // Receives the whole stage list, not just this clear.
                GPGSManager.GetInstance().PostScore(lboardSetNo, stageInfoList);
            }
        }

        // Process Achievement
        if (achievement != null && isLoggedIn)
        {
            // Achievements need login but not a network check, unlike the cloud save above.
            achievement.UnlockAchievement(stageName, usedItemNum, clearTime);
        }

        // Also true when only the next stage was newly unlocked.
        return isNewScore;
    }

    // Show Goal Panel
    public void ShowGoalPanel(bool isNewScore)
    {
        // Scenes without a goal canvas show nothing, leaving the home panel and Escape state
        // untouched.
        if (goalCanvas == null)
        {
            return;
        }

        if (isHomePanelActive)
        {
            //Home Panel 이 열려있을 때
            homeManager.OnHomeOverlayPanelClicked(); // Home Panel 닫기
        }
        // Keeps Escape from opening the home panel over the goal panel.
        canOpenHomePanel = false;

        // Panel Visible true
        goalCanvas.SetActive(true);

        //UI Text
        GameObject.Find("Clear Time Value Text").GetComponent<Text>().text = ""
            + (int) (clearTime / 60) + "m " + (int) (clearTime % 60) + "s";
        // Used items read as used/total, e.g. 3/8; the line above truncates clearTime, so 125.7 s
        // shows as 2m 5s.
        GameObject.Find("Used Item Value Text").GetComponent<Text>().text = ""
            + itemShelf.GetUsedItemNum() + "/" + itemShelf.GetTotalItemNum();

        if (isNewScore)
        {
            // Transform.Find reaches inactive children, which GameObject.Find would not, so the
            // hidden label can be switched on.
            GameObject.Find("SUCCESS_TEXT").transform.Find("NEW_RECORD_TEXT").gameObject.SetActive(true);
        }

        // Blur on
        UICM.EnableBlur();

        // Play Audio - 05-02 수정
        AudioSource asrc = GameObject.Find("Goal Manager ASRC 2").GetComponent<AudioSource>();
        if (asrc != null)
        {
            // The accept sound is loaded from Resources by path each time the panel opens.
            asrc.clip = Resources.Load<AudioClip>("Sounds/Retro UI Sounds/Accept/ui_accept_2");
            asrc.Play();
        }

        Animator backgroundMusicAnimator = GameObject.Find("Background Music ASRC").GetComponent<Animator>();
        if(backgroundMusicAnimator != null)
        {
            // Fades the stage music out under the result panel.
            backgroundMusicAnimator.SetTrigger("Fade-out");
        }
    }

    //Goal Panel에서 Next Stage 클릭 시
    public void OnNextStageClicked(float changeSceneDelay)
    {
        // Disabling every navigation button first stops a second click from starting another scene
        // load.
        if (GameObject.Find("Goal Panel"))
        {
            GameObject.Find("Goal Panel").transform.Find("Home Button").GetComponent<Button>().interactable = false;
        }
        if (GameObject.Find("Next Scene Button"))
        {
            GameObject.Find("Next Scene Button").GetComponent<Button>().interactable = false;
        }
        if (GameObject.Find("HOME_PANEL_OK_BTN"))
        {
            GameObject.Find("HOME_PANEL_OK_BTN").GetComponent<Button>().interactable = false;
        }
        if (GameObject.Find("HOME_PANEL_HOME_CANCEL_BTN"))
        {
            GameObject.Find("HOME_PANEL_HOME_CANCEL_BTN").GetComponent<Button>().interactable = false;
        }

        SceneLoadingCanvas.LoadScene(nextStageName);
    }

    /// <summary>
    /// Also gates Escape; disabling while the home panel is open closes that panel too.
    /// </summary>
    public void SetButtonInteractable(bool isInteractable)
    {
        if (GameObject.Find("Home Button"))
        {
            GameObject.Find("Home Button").GetComponent<Button>().interactable = isInteractable;
        }
        if (GameObject.Find("Setting Button"))
        {
            GameObject.Find("Setting Button").GetComponent<Button>().interactable = isInteractable;
        }
        if (GameObject.Find("Hint Button"))
        {
            GameObject.Find("Hint Button").GetComponent<Button>().interactable = isInteractable;
        }
        canOpenHomePanel = isInteractable;

        if(!isInteractable && isHomePanelActive)
        {
            homeManager.OnHomeOverlayPanelClicked();
        }
    }

    // Parent class method
    public abstract void AfterSingleGoalAchieved(int worldNum);
    /// <summary>
    /// Subclasses implement these hooks; the blink coroutines below call AfterGameObjectBlinked.
    /// </summary>
    public abstract void AfterGoalAchieved();
    public abstract void AfterSingleLineDisplayed(string scriptFile, int lineIndex);
    public abstract void AfterLastLineReached(string scriptFile);
    public abstract void AfterLastLineDisplayed(string scriptFile);
    public abstract void AfterItemDropped(GameObject item);
    /// <summary>
    /// Receives the eventIndex passed to the blink coroutine, so a subclass can tell which blink
    /// finished.
    /// </summary>
    public abstract void AfterGameObjectBlinked(int eventIndex);

    /// <summary>
    /// Ends visible: each cycle hides then shows; e.g. 3 blinks with 0.1 s off and 0.2 s on take
    /// 0.9 s after the delay, and 0 blinks leave the target hidden.
    /// </summary>
    public IEnumerator BlinkObjectAndTurnOn(int eventIndex, GameObject target, float delay, int blinkCount, float activeTime, float inactiveTime, AudioClip sound, bool glitch)
    {
        //set target invisible - 다시 Active 상태로 변경되지 않도록 Deactivate는 사용하지 않음
        SetVisualComponentEnabled(target, false);

        yield return new WaitForSeconds(delay);

        // If there's blinking sound, play the sound
        if (sound != null)
        {
            // All blinks share one "Blinking ASRC" source, so a new blink sound cuts off the
            // previous one.
            AudioSource audioPlayer = GameObject.Find("Blinking ASRC").GetComponent<AudioSource>();
            audioPlayer.clip = sound;
            audioPlayer.Play();
        }

        // If glitch is true, play glitch effect 
        if (glitch && GameObject.Find("UI Camera").GetComponent<UICameraManager>()
            && SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX).Equals("true"))
        {
            // The glitch runs only when the saved ENABLE_SFX string is exactly "true".
            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(ScriptManager.GLITCH_INTENSITY_LOW, ScriptManager.GLITCH_TIME_SHORT);
        }

        //set target invisible and visible repeatedly
        int i = 0;
        while (i < blinkCount)
        {
            SetVisualComponentEnabled(target, false);

            yield return new WaitForSeconds(inactiveTime);

            SetVisualComponentEnabled(target, true);

            yield return new WaitForSeconds(activeTime);

            i += 1;
        }

        // Runs after the last wait, so the hook sees the target in its final state.
        AfterGameObjectBlinked(eventIndex);
    }

    /// <summary>
    /// Ends hidden: each cycle shows then hides, and with 0 blinks the target keeps whatever state
    /// it had.
    /// </summary>
    public IEnumerator BlinkObjectAndTurnOff(int eventIndex, GameObject target, float delay, int blinkCount, float activeTime, float inactiveTime, AudioClip sound, bool glitch)
    {
        //wait for delay
        yield return new WaitForSeconds(delay);

        // If there's blinking sound, play the sound
        if (sound != null)
        {
            AudioSource audioPlayer = GameObject.Find("Blinking ASRC").GetComponent<AudioSource>();
            audioPlayer.clip = sound;
            audioPlayer.Play();
        }

        // If glitch is true, play glitch effect 
        if (glitch && GameObject.Find("UI Camera").GetComponent<UICameraManager>()
            && SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX).Equals("true"))
        {
            GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(ScriptManager.GLITCH_INTENSITY_LOW, ScriptManager.GLITCH_TIME_SHORT);
        }

        //set target invisible and visible repeatedly
        int i = 0;
        while (i < blinkCount)
        {
            SetVisualComponentEnabled(target, true);

            yield return new WaitForSeconds(activeTime);

            SetVisualComponentEnabled(target, false);

            yield return new WaitForSeconds(inactiveTime);

            i += 1;
        }

        AfterGameObjectBlinked(eventIndex);
    }

    /// <summary>
    /// Toggles component enabled flags rather than the GameObject, so the object stays active and
    /// its scripts keep running.
    /// </summary>
    private void SetVisualComponentEnabled(GameObject target, bool enabled)
    {
        // Only the first of Image, Camera or Text on the target is set here, but the loops below
        // cover the target again because GetComponentsInChildren includes the object itself.
        if (target.GetComponent<Image>()){
            target.GetComponent<Image>().enabled = enabled;
        }
        else if (target.GetComponent<Camera>())
        {
            target.GetComponent<Camera>().enabled = enabled;
        }
        else if (target.GetComponent<Text>())
        {
            target.GetComponent<Text>().enabled = enabled;
        }
        // GetComponentsInChildren skips inactive children, so those keep their current state.
        foreach (Image childImage in target.GetComponentsInChildren<Image>())
        {
            childImage.enabled = enabled;
        }
        foreach (Text childText in target.GetComponentsInChildren<Text>())
        {
            childText.enabled = enabled;
        }
        foreach (Camera childCamera in target.GetComponentsInChildren<Camera>())
        {
            childCamera.enabled = enabled;
        }
    }

    public IEnumerator WaitAndDisplayScript(string scriptFileName, float delay, bool isHintOnLast)
    {
        yield return new WaitForSeconds(delay);
        // The ScriptManager must sit on an object named "Game Manager"; the third argument is
        // always false from here.
        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, isHintOnLast, false);
    }

    public void ChangeBlurState(bool active)
    {
        if (active)
        {
            UICM.EnableBlur();
        }
        else
        {
            UICM.DisableBlur();
        }
    }

    /// <summary>
    /// Virtual so a stage can react when an event starts or ends.
    /// </summary>
    public virtual void SetOnEvent(bool onEvent)
    {
        this.onEvent = onEvent;
    }
}

// Process Achievements
public class Achievement : MonoBehaviour {
    /// <summary>
    /// Maps the stage name to at most one achievement; the defaults of 0 mean omitted counts or
    /// times pass every threshold.
    /// </summary>
    public void UnlockAchievement(string stageName, int usedItemNum = 0, float clearTime = 0) {

        if (stageName.Equals("Stage105")) {
            // Thresholds are inclusive, e.g. 6 used items still qualifies here.
            if (usedItemNum <= 6) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_FIRST_TRY_WITH_TWO_ITEMS_WASTED");
            }
        } else if (stageName.Equals("Stage106")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_CLEANING_THE_MESS");
        } else if (stageName.Equals("Stage205")) {
            if (usedItemNum <= 6) {
                GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_FILE_ALL_CLEAR");
            }
        } else if (stageName.Equals("Stage303")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_FRIEND_REUNITED");
        } else if (stageName.Equals("Stage407")) {
            if (clearTime <= 55f) {
                GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_SPEEDRUNNER");
            }
        } else if (stageName.Equals("Stage503")) {
            if (usedItemNum <= 9) {
                GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_LECTURE_CLEARED_NEATLY");
            }
        } else if (stageName.Equals("Stage602")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_EGG_SMUGGLER");
        } else if (stageName.Equals("Stage605")) {
            if (usedItemNum <= 16) {
                GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_ALL_CLEAR_IN_16_TRIES_OR_LESS");
            }
        } else if (stageName.Equals("Stage607")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_PERFECTIONIST");
        } else if (stageName.Equals("Stage703")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_WEIRD_THING_APPEARED");
        } else if (stageName.Equals("Stage707")) {
            if (clearTime <= 60f) {
                GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_VERY_SHORT_TIME");
            }
        } else if (stageName.Equals("Stage803")) {
            // Stage803 reports only if a Stage803Achievement on this object shows the camera never
            // moved.
            if (gameObject.GetComponent<Stage803Achievement>()) {
                Stage803Achievement stage803Achievement = gameObject.GetComponent<Stage803Achievement>();
                if (!stage803Achievement.cameraMoved) {
                    GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_JUST_BROWSING");
                }
            }
        } else if (stageName.Equals("Stage807")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_BACK_TO_REALITY");
        } else if (stageName.Equals("Midnight-Slide")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_MIDNIGHT_LIBRARY_TOUR_GUIDE");
        } else if (stageName.Equals("Midnight-Arrange")) {
            GPGSManager.GetInstance().ReportAchievement("YOUR_ACHIEVEMENT_ID_MIDNIGHT_LIBRARY_WEIRD_REARRANGEMENT");
        }
    }
}
