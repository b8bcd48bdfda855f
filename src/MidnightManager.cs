/*
 * Plays a midnight scene in up to two phases read from localized text resources. First, zoom-in or
 * wipeable lines appear at scheduled times; once every one has been destroyed, the scene either
 * brightens into the day panel or darkens into rounds of interactable texts to arrange. Each round
 * is a group whose order is checked against accepted index orders, and solving the last round
 * brightens the scene and shows the day panel. Progress lives in the counters zoomInTextCount and
 * interactableTextCount, and phase changes are chained by Invoke with method names, so renaming
 * those methods breaks the chain without a compile error. Showing the day panel also saves the
 * next stage as unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class MidnightManager : MonoBehaviour
{
    public string zoomInTextFile;
    public string interactableTextFile;

    public string nextScene;

    public GameObject mist;
    public GameObject zoomInTextPrefab;
    public GameObject interactableTextPrefab;
    public GameObject wipeableTextPrefab;

    public Color mistBrightColor;
    public Color mistDarkColor;

    public GameObject[] shelfPrefabArray;

    public Canvas midnightCanvas;

    public AudioSource bgmASRC;
    public AudioSource darkenASRC;
    public AudioSource brightenASRC;
    public AudioSource accepetedASRC;
    public AudioSource hangerASRC;
    public AudioSource buttonASRC;

    public AudioClip hangerOnSound;
    public AudioClip hangerOffSound;

    /// <summary>
    /// When true, zoom-in lines become WipeablePanel instances, and each one is also given
    /// midnightEvent.
    /// </summary>
    public bool isWipeable;
    public MidnightEvent midnightEvent;

    public GameObject midnightButtonCanvas;

    public Button homeButton;
    public Button skipButton;

    private Animator midnightCameraAnim;
    private Transform dayPanel;

    private List<InteractableTextGroup> interactableTextGroupList;

    private List<StageInfo> stageInfoList;
    private StageInfo nextStageInfo;

    private GameObject homePanel;
    private GameObject homeOverlayPanel;

    private Achievement achievement;

    private bool isNextStageUnlocked;

    /// <summary>
    /// Seconds between the texts of one group appearing; with 1.5, a group of three shows at 0, 1.5
    /// and 3 seconds.
    /// </summary>
    public float interactableTextGap = 1.5f;

    private bool homeEnabled = true;
    private bool isHomePanelActive;

    /// <summary>
    /// Read only when the wipe phase or the last arrangement round ends, to decide whether that
    /// phase's achievement is unlocked.
    /// </summary>
    public bool wipingSuccess = true;
    public bool arrangingSuccess = true;

    /// <summary>
    /// Counts zoom-in panels still alive: Start adds one per panel and OnZoomInTextDestroyed
    /// removes one, so the phase ends when the count returns to zero.
    /// </summary>
    private int zoomInTextCount;
    /// <summary>
    /// Index of the current group in interactableTextGroupList, advanced by
    /// InteractableTextAllCorrect.
    /// </summary>
    private int interactableTextCount;

    /// <summary>
    /// Prefix that marks a line whose event is reported with the trigger flag set.
    /// </summary>
    public static string TRIGGER = "[TRIGGER]";

    // Start is called before the first frame update
    void Start()
    {
        dayPanel = midnightCanvas.transform.Find("Day Panel");
        midnightCameraAnim = GameObject.Find("Midnight Camera").GetComponent<Animator>();

        homePanel = GameObject.Find("Midnight Home Canvas").transform.Find("Midnight Home Panel").gameObject;
        homePanel.transform.Find("HOME_PANEL_OK_BTN").GetComponent<Button>().onClick.AddListener(() => OnHomeClicked());
        homePanel.transform.Find("HOME_PANEL_HOME_CANCEL_BTN").GetComponent<Button>().onClick.AddListener(() => CloseHomePanel(true));
        homeOverlayPanel = GameObject.Find("Midnight Home Canvas").transform.Find("Midnight Home Overlay Panel").gameObject;

        stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
        nextStageInfo = new StageInfo();
        nextStageInfo.SetIsCleared(false);
        nextStageInfo.SetStageName(nextScene);
        // The next stage counts as unlocked only if an equal StageInfo is already saved. This
        // decides both whether Skip is offered and whether ActivateDayPanel must add and save the
        // entry.
        isNextStageUnlocked = stageInfoList.Exists(x => x.Equals(nextStageInfo));

        if (!isNextStageUnlocked)
        {
            skipButton.gameObject.SetActive(false);
        }

        PlayerPrefs.SetString(SaveAndLoad.LATEST_PLAYED_STAGE, SceneManager.GetActiveScene().name);

        if (!string.IsNullOrEmpty(interactableTextFile))
        {
            // Groups are parsed up front here; StartInteractableText parses again only if this
            // list is still missing or empty.
            if (interactableTextGroupList == null || interactableTextGroupList.Count == 0)
            {
                interactableTextGroupList = LoadInteractableText();
            }
        }

        // The canvas starts at sorting order 0 and is raised to 1 only when the darkening phase
        // begins.
        midnightCanvas.sortingOrder = 0;

        foreach (ZoomInTextInfo textInfo in LoadZoomInText())
        {
            GameObject panel;

            if (isWipeable)
            {
                panel = Instantiate(wipeableTextPrefab, midnightCanvas.transform);
                panel.GetComponent<WipeablePanel>().SetText(textInfo.Text);
                panel.GetComponent<WipeablePanel>().midnightEvent = midnightEvent;
            }
            else
            {
                panel = Instantiate(zoomInTextPrefab, midnightCanvas.transform);
                panel.GetComponent<Text>().text = textInfo.Text;
            }

            // Wipeable lines report WIPEABLE_START when shown, plain zoom-in lines report
            // INTERACTABLE_END.
            MidnightEventTrigger currentTrigger = isWipeable ? MidnightEventTrigger.WIPEABLE_START : MidnightEventTrigger.INTERACTABLE_END;
            // All these coroutines start together here, so each StartTime is measured from scene
            // start, not from the previous line.
            StartCoroutine(EnableGameObject(panel, textInfo.StartTime, currentTrigger, textInfo.Trigger));
            // Positions in the file are fractions of the screen, turned into pixels by
            // GetRelativePosition.
            panel.transform.localPosition = GetRelativePosition(textInfo.Position);

            zoomInTextCount++;
        }

        // Achievement is added only when a wipe or arrangement phase exists, and those are the
        // only paths that call UnlockAchievement.
        if (isWipeable || !interactableTextFile.Equals(string.Empty))
        {
            achievement = gameObject.AddComponent<Achievement>();
        }
    }

    private void Update()
    {
        // Escape toggles the home panel only while homeEnabled is set; ActivateDayPanel clears it.
        if (Input.GetKeyUp(KeyCode.Escape) && homeEnabled)
        {
            ChangeHomePanelStatus(!isHomePanelActive);
        }
    }

    /// <summary>
    /// Each line is an optional "[TRIGGER]" followed by startTime/x/y/text, with numbers parsed in
    /// the invariant culture so '.' is the decimal point under any locale. For example,
    /// "[TRIGGER]2.5/0.5/0.3/Hello" gives start 2.5 s, position (0.5, 0.3), text "Hello" and
    /// trigger true.
    /// </summary>
    private List<ZoomInTextInfo> LoadZoomInText()
    {
        // Falls back to the default localization when none is saved; the file is loaded from that
        // localization's folder under the script location.
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);

        if (string.IsNullOrEmpty(localization))
        {
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;
        }

        string itemText = ((TextAsset)Resources.Load(ScriptManager.SCRIPT_FILE_LOCATION + localization + "/" + zoomInTextFile)).text;
        string[] lines = itemText.Substring(0, itemText.Length).Split(new[] { '\n' });

        List<ZoomInTextInfo> textInfoList = new List<ZoomInTextInfo>();

        foreach (string line in lines)
        {
            bool trigger = false;
            string temp = string.Empty;

            if (line.StartsWith(TRIGGER))
            {
                trigger = true;
                temp = line.Substring(TRIGGER.Length);
            }
            else
            {
                trigger = false;
                temp = line;
            }

            string[] textInfo = temp.Split(new[] { '/' });
            textInfoList.Add(new ZoomInTextInfo(float.Parse(textInfo[0], CultureInfo.InvariantCulture), float.Parse(textInfo[1], CultureInfo.InvariantCulture), float.Parse(textInfo[2], CultureInfo.InvariantCulture), textInfo[3], trigger));
        }

        return textInfoList;
    }

    private IEnumerator EnableGameObject(GameObject obj, float time, MidnightEventTrigger trigger, bool isTrigger)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(true);

        if (midnightEvent != null)
        {
            midnightEvent.TriggerEvent(trigger, isTrigger);
        }
    }

    /// <summary>
    /// Called once for each destroyed zoom-in panel; the branch below runs only when the last one
    /// goes.
    /// </summary>
    public void OnZoomInTextDestroyed()
    {
        zoomInTextCount--;

        if (zoomInTextCount == 0)
        {
            // With no interactable file, the scene ends now: the mist and camera brighten and the
            // day panel follows after 3 seconds.
            if (interactableTextFile.Equals(string.Empty))
            {
                ParticleSystem ps = mist.GetComponent<ParticleSystem>();
                var main = ps.main;
                main.startColor = mistBrightColor;

                midnightCameraAnim.SetTrigger("Brighten1");
                brightenASRC.PlayDelayed(0.8f);

                Invoke("ActivateDayPanel", 3f);

                if (isWipeable && wipingSuccess)
                {
                    achievement.UnlockAchievement("Midnight-Slide", 0);
                }
            }
            else
            {
                // Raising the canvas and darkening the mist lead into the arrangement phase, which
                // starts 1 second later.
                midnightCanvas.sortingOrder = 1;

                ParticleSystem ps = mist.GetComponent<ParticleSystem>();
                var main = ps.main;
                main.startColor = mistDarkColor;

                midnightCameraAnim.SetTrigger("Darken");
                darkenASRC.PlayDelayed(0.5f);
                Invoke("StartInteractableText", 1f);
            }
        }
    }
    
    /// <summary>
    /// Runs from Invoke at the end of either phase. homeEnabled is cleared first so Escape cannot
    /// reopen the panel that is closed here without a sound.
    /// </summary>
    private void ActivateDayPanel()
    {
        homeEnabled = false;
        CloseHomePanel(false);

        midnightButtonCanvas.SetActive(false);

        dayPanel.gameObject.SetActive(true);
        bgmASRC.GetComponent<Animator>().SetTrigger("Fade-out");
        mist.SetActive(false);

        // Saved only when the stage was not unlocked at scene start, so an entry that is already
        // saved is not added again.
        if (!isNextStageUnlocked)
        {
            stageInfoList.Add(nextStageInfo);
            SaveAndLoad.SaveSerialized<List<StageInfo>>(SaveAndLoad.STAGE_INFO_LIST_KEY, stageInfoList);
        }
    }

    private void StartInteractableText()
    {
        if (interactableTextGroupList == null || interactableTextGroupList.Count == 0)
        {
            interactableTextGroupList = LoadInteractableText();
        }

        NextInteractableText();
    }

    /// <summary>
    /// Builds one round. The shelf prefab is picked by group size minus one, so a group of 3 texts
    /// uses shelfPrefabArray[2], and the shelf is handed the whole group.
    /// </summary>
    private void NextInteractableText()
    {
        InteractableTextInfo[] infoArr = interactableTextGroupList[interactableTextCount].textInfoArr;
        int shelfIndex = infoArr.Length - 1;

        GameObject textShelf = Instantiate(shelfPrefabArray[shelfIndex], midnightCanvas.transform);
        textShelf.GetComponent<InteractableTextShelf>().textGroup = interactableTextGroupList[interactableTextCount];

        for (int i = 0; i < infoArr.Length; i++)
        {
            InteractableTextInfo textInfo = infoArr[i];
            GameObject textPanel = Instantiate(interactableTextPrefab, midnightCanvas.transform);

            InteractablePanel ip = textPanel.GetComponent<InteractablePanel>();
            ip.SetText(textInfo.Text);
            // Index keeps the text's position within its file line, while the array slot, and so
            // the order in which panels appear, comes from the entry's first number.
            ip.Index = textInfo.Index;

            // Interactable panels report INTERACTABLE_START with the flag always false; the
            // group's own flag is reported when the round ends.
            StartCoroutine(EnableGameObject(textPanel, i * interactableTextGap, MidnightEventTrigger.INTERACTABLE_START, false));
            textPanel.transform.localPosition = GetRelativePosition(textInfo.Position);
        }
    }

    /// <summary>
    /// Reports the end of the current round with that group's trigger flag before the counter
    /// advances, so the event refers to the finished group.
    /// </summary>
    public void InteractableTextAllCorrect()
    {
        if (midnightEvent != null)
        {
            midnightEvent.TriggerEvent(MidnightEventTrigger.INTERACTABLE_END, interactableTextGroupList[interactableTextCount].Trigger);
        }

        interactableTextCount++;

        // If more groups remain, the next round is built after 1 second. After the last group, the
        // scene brightens with a different camera trigger from the no-arrangement ending, and the
        // day panel follows after 3 seconds.
        if (interactableTextCount < interactableTextGroupList.Count)
        {
            Invoke("NextInteractableText", 1f);
        }
        else
        {
            ParticleSystem ps = mist.GetComponent<ParticleSystem>();
            var main = ps.main;
            main.startColor = mistBrightColor;

            midnightCameraAnim.SetTrigger("Brighten2");
            brightenASRC.PlayDelayed(0.8f);

            Invoke("ActivateDayPanel", 3f);

            if (arrangingSuccess)
            {
                achievement.UnlockAchievement("Midnight-Arrange", 0);
            }
        }
    }

    /// <summary>
    /// Each ordinary line becomes one group of '/'-separated entries, each written "slot,x,y)text".
    /// An "[alt]" line adds further accepted index orders to the group parsed just before it.
    /// </summary>
    private List<InteractableTextGroup> LoadInteractableText()
    {
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);

        if (string.IsNullOrEmpty(localization))
        {
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;
        }

        string itemText = ((TextAsset)Resources.Load(ScriptManager.SCRIPT_FILE_LOCATION + localization + "/" + interactableTextFile)).text;
        string[] lines = itemText.Substring(0, itemText.Length).Split(new [] { '\n' });

        List<InteractableTextGroup> textGroupList = new List<InteractableTextGroup>();
        InteractableTextGroup currentTextInfoGroup = new InteractableTextGroup();

        foreach (string line in lines)
        {
            if (line.Substring(0, 5).Equals("[alt]"))
            {
                string[] indexArrArr = line.Substring(5).Split(new[] { '/' });

                foreach (string indexArrStr in indexArrArr)
                {
                    string[] indexStrArr = indexArrStr.Split(new[] { ',' });
                    int[] indexArr = new int[indexStrArr.Length];

                    for (int i = 0; i < indexStrArr.Length; i++)
                    {
                        indexArr[i] = int.Parse(indexStrArr[i]);
                    }

                    // Each alternative is one full order; for example, "[alt]1,0/0,1" adds [1,0]
                    // and [0,1].
                    currentTextInfoGroup.indexArrList.Add(indexArr);
                }
            }
            else
            {
                bool trigger = false;
                string temp = string.Empty;

                if (line.StartsWith(TRIGGER))
                {
                    trigger = true;
                    temp = line.Substring(TRIGGER.Length);
                }
                else
                {
                    trigger = false;
                    temp = line;
                }

                string[] textInfoStrArr = temp.Split(new[] { '/' });
                InteractableTextGroup textInfoGroup = new InteractableTextGroup(trigger);
                InteractableTextInfo[] textInfoArr = new InteractableTextInfo[textInfoStrArr.Length];
                int currentIndex = 0;
                // 첫번째 인덱스 그룹은 정렬을 해도 그대로인 인덱스배열. 처음에 가장 간단하게 모두정답 체크할 수 있도록 만들어놓는다.
                int[] initialIndexArr = new int[textInfoStrArr.Length];

                foreach (string textInfoStr in textInfoStrArr)
                {
                    string[] infos = textInfoStr.Split(new[] { ')' });

                    string[] posStr = infos[0].Split(new[] { ',' });
                    int index = int.Parse(posStr[0]);
                    Vector2 pos = new Vector2(float.Parse(posStr[1], CultureInfo.InvariantCulture), float.Parse(posStr[2], CultureInfo.InvariantCulture));

                    string text = infos[1];

                    // For "1,0.2,0.5)B/0,0.6,0.5)A", B goes to slot 1 with Index 0 and A goes to
                    // slot 0 with Index 1. The array then reads A, B while the indices keep the
                    // written order 0, 1. Slot numbers must cover 0 to count-1, once each.
                    textInfoArr[index] = new InteractableTextInfo(currentIndex, pos, text);
                    initialIndexArr[currentIndex] = currentIndex;
                    currentIndex++;
                }

                textInfoGroup.indexArrList.Add(initialIndexArr);
                textInfoGroup.textInfoArr = textInfoArr;
                textGroupList.Add(textInfoGroup);
                // Makes the "[alt]" lines that follow attach to this group.
                currentTextInfoGroup = textInfoGroup;
            }
        }

        return textGroupList;
    }

    public void LoadNextScene()
    {
        SceneManager.LoadScene(nextScene);
    }

    /// <summary>
    /// Scales a 0–1 fraction by the screen size in pixels; for example, (0.25, 0.5) on a 1920×1080
    /// screen gives (480, 540), which is used as the panel's local position.
    /// </summary>
    public Vector2 GetRelativePosition(Vector2 originalPos)
    {
        float positionX = originalPos.x * Screen.width;
        float positionY = originalPos.y * Screen.height;
        return new Vector2(positionX, positionY);
    }

    public void PlayAcceptedASRC()
    {
        accepetedASRC.Play();
    }

    /// <summary>
    /// Both buttons are disabled first so a second tap cannot start another scene load.
    /// </summary>
    public void OnHomeClicked(float changeSceneDelay = 0f)
    {
        buttonASRC.Play();

        homeButton.interactable = false;
        skipButton.interactable = false;

        PlayerPrefs.SetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 0);
        SceneLoadingCanvas.LoadScene("Main Scene");
    }

    public void OnSkipClicked(float changeSceneDelay)
    {
        homeButton.interactable = false;
        skipButton.interactable = false;

        SceneLoadingCanvas.LoadScene(nextScene);
    }

    /// <summary>
    /// isHomePanelActive mirrors the two panels' state, so the Escape toggle in Update flips
    /// between open and closed.
    /// </summary>
    private void ChangeHomePanelStatus(bool open)
    {
        if (open)
        {
            homePanel.SetActive(true);
            homeOverlayPanel.SetActive(true);
            isHomePanelActive = true;
        }
        else
        {
            homePanel.SetActive(false);
            homeOverlayPanel.SetActive(false);
            isHomePanelActive = false;
        }
    }

    /// <summary>
    /// ActivateDayPanel passes false so its forced close is silent; the cancel button passes true.
    /// </summary>
    public void CloseHomePanel(bool makeSound)
    {
        if (makeSound)
        {
            buttonASRC.Play();
        }

        ChangeHomePanelStatus(false);
    }
}

/// <summary>
/// Holds one parsed zoom-in line: StartTime is seconds from scene start and Position is a screen
/// fraction.
/// </summary>
public class ZoomInTextInfo
{
    public string Text { get; private set; }

    public float StartTime { get; private set; }

    public Vector2 Position { get; private set; }

    public bool Trigger { get; private set; }

    /// <summary>
    /// Parameter order follows the file's columns: start time, x, y, text.
    /// </summary>
    public ZoomInTextInfo(float startTime, float x, float y, string text, bool trigger = false)
    {
        this.Text = text;
        this.Position = new Vector2(x, y);
        this.StartTime = startTime;
        this.Trigger = trigger;
    }
}

public class InteractableTextInfo
{
    public int Index { get; private set; }

    public Vector2 Position { get; private set; }

    public string Text { get; private set; }

    public InteractableTextInfo(int index, Vector2 position, string text)
    {
        this.Index = index;
        this.Position = position;
        this.Text = text;
    }
}

/// <summary>
/// One arrangement round: textInfoArr is in display slot order, and indexArrList holds every index
/// order accepted as correct, the first being the written order.
/// </summary>
public class InteractableTextGroup
{
    public InteractableTextInfo[] textInfoArr;

    public bool Trigger { get; private set; }

    public List<int[]> indexArrList;

    public InteractableTextGroup(bool trigger = false)
    {
        this.indexArrList = new List<int[]>();
        this.Trigger = trigger;
    }

    /// <summary>
    /// Returns true as soon as answerArr matches one accepted order element by element over that
    /// order's length; an empty list gives false. For example, with orders [0,1,2] and [1,0,2], the
    /// answer [1,0,2] fails the first order at i=0 and matches the second.
    /// </summary>
    public bool CheckAllCorrect(int[] answerArr)
    {
        bool result = false;

        foreach (int[] indexArr in indexArrList)
        {
            bool isCorrect = true;

            for (int i = 0; i < indexArr.Length; i++)
            {
                if (indexArr[i] != answerArr[i])
                {
                    isCorrect = false;
                    break;
                }
            }

            result = result || isCorrect;
            if (result)
            {
                break;
            }
        }

        return result;
    }
}
