/*
 * On Start it finds the ending canvas's home panel, overlay and buttons by object name, wires the
 * OK and cancel buttons, then writes the save data at once. Escape toggles the panel and overlay
 * together, with isHomePanelActive holding the open state between presses. OK plays the button
 * sound, locks itself, clears the main scene's first-time flag and loads "Main Scene".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the ending scene's home panel as MidnightManager does, and records that the ending was
/// reached: the ending stage saved as cleared and ENDING_PLAYED set.
/// </summary>
public class EndingManager : MonoBehaviour
{
    public AudioSource buttonASRC;

    private GameObject homePanel;
    private GameObject homeOverlayPanel;
    private Button homeOkButton;
    private bool isHomePanelActive;

    void Start()
    {
        // GameObject.Find returns null when no active object has this name, so Start throws here
        // if the canvas is absent.
        Transform homeCanvas = GameObject.Find("Ending Home Canvas").transform;
        homePanel = homeCanvas.Find("Ending Home Panel").gameObject;
        homeOverlayPanel = homeCanvas.Find("Ending Home Overlay Panel").gameObject;
        homeOkButton = homePanel.transform.Find("HOME_PANEL_OK_BTN").GetComponent<Button>();
        homeOkButton.onClick.AddListener(OnHomeClicked);
        homePanel.transform.Find("HOME_PANEL_HOME_CANCEL_BTN").GetComponent<Button>().onClick.AddListener(() => CloseHomePanel(true));

        SaveEndingPlayed();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ChangeHomePanelStatus(!isHomePanelActive);
        }
    }

    private void SaveEndingPlayed()
    {
        List<StageInfo> stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
        StageInfo endingStageInfo = new StageInfo();
        endingStageInfo.SetStageName(StageManager.ENDING_STAGE_NAME);
        endingStageInfo.SetIsCleared(true);

        // A cleared record already saved is kept as it is; an uncleared one is replaced.
        if (!stageInfoList.Exists(x => x.Equals(endingStageInfo) && x.GetIsCleared()))
        {
            // Every stored entry equal to the ending stage goes, so stale uncleared copies never
            // sit beside the new cleared record.
            stageInfoList.RemoveAll(x => x.Equals(endingStageInfo));
            stageInfoList.Add(endingStageInfo);
            SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, stageInfoList);
            // The update time is written only when the list really changed.
            PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, SaveAndLoad.GetCurrentTime());
        }

        // Set on every visit, even when the cleared record was already there.
        PlayerPrefs.SetInt(SaveAndLoad.ENDING_PLAYED, 1);
    }

    public void OnHomeClicked()
    {
        buttonASRC.Play();
        // A second press during the scene load cannot start another load.
        homeOkButton.interactable = false;

        PlayerPrefs.SetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 0);
        SceneLoadingCanvas.LoadScene("Main Scene");
    }

    private void ChangeHomePanelStatus(bool open)
    {
        homePanel.SetActive(open);
        homeOverlayPanel.SetActive(open);
        // CloseHomePanel also goes through here, so the next Escape after a cancel opens the panel
        // again.
        isHomePanelActive = open;
    }

    public void CloseHomePanel(bool makeSound)
    {
        if (makeSound)
        {
            buttonASRC.Play();
        }

        ChangeHomePanelStatus(false);
    }
}
