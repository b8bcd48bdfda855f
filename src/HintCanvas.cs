/*
 * Runs the hint dialog in two steps: a first panel with the remaining time and hint count, then a
 * selection panel with top, left and front viewport buttons. HintButtonManager (hbm) supplies
 * every value, and it must be assigned before Start because Start wires the cancel buttons to it.
 * Sounds are attached only when the shared audio sources exist. OnApplyClicked sets the canvas
 * camera and registers the text wrappers with UITextManager; StoreTranslatedText then captures the
 * labels that the formatted texts use as prefixes. Each enable resets to the first panel, and
 * LateUpdate keeps the countdown current until the timer stops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HintCanvas : MonoBehaviour {

    // Script Reference
    [HideInInspector]
    public HintButtonManager hbm;
    [HideInInspector]
    public List<TextWrapper> hintUITextList;
    [HideInInspector]
    public UITextManager UITM;

    // GameObject Reference
    public GameObject hintPanel;
    public GameObject hintSelPanel;

    // component Reference
    public Button hintPanelCancelBtn;
    public Button hintPanelOKBtn;
    public Button hintTopBtn;
    public Button hintLeftBtn;
    public Button hintFrontBtn;
    public Button hintSelPanelCancelBtn;
    public TextWrapper hintPanelTimeText;
    public TextWrapper hintPanelNumText;

    // Translated Text
    private string hintPanelTimeStr;
    private string hintPanelNumStr;

    // Others
    private bool shouldUpdateTimeLeft = true;
    private AudioSource UIOpenASRC;
    private AudioSource UICloseASRC;
    private Canvas canvas;

    void Start()
    {
        // SFX
        if (GameObject.Find("UI Open ASRC"))
        {
            UIOpenASRC = GameObject.Find("UI Open ASRC").GetComponent<AudioSource>();
        }
        if (GameObject.Find("UI Close ASRC"))
        {
            UICloseASRC = GameObject.Find("UI Close ASRC").GetComponent<AudioSource>();
        }

        // Adding listener as the triggers
        hintPanelCancelBtn.onClick.AddListener(hbm.OnHintOverlayPanelClicked);
        hintSelPanelCancelBtn.onClick.AddListener(hbm.OnHintOverlayPanelClicked);

        if(UICloseASRC != null)
        {
            hintPanelCancelBtn.onClick.AddListener(UICloseASRC.Play);
            hintSelPanelCancelBtn.onClick.AddListener(UICloseASRC.Play);
        }

        if(UIOpenASRC != null)
        {
            hintPanelOKBtn.onClick.AddListener(UIOpenASRC.Play);
            hintTopBtn.onClick.AddListener(UIOpenASRC.Play);
            hintLeftBtn.onClick.AddListener(UIOpenASRC.Play);
            hintFrontBtn.onClick.AddListener(UIOpenASRC.Play);
        }
    }

    void OnEnable()
    {
        // Initializing GameObject states
        hintPanel.SetActive(true);
        hintSelPanel.SetActive(false);

        // Initializing Texts
        InitializeText();
        UpdateViewportSelBtn();
    }

    void LateUpdate()
    {
        // The countdown refreshes only while the first panel is visible.
        if (hintPanel.activeInHierarchy)
        {
            if (shouldUpdateTimeLeft)
            {
                if (hbm.GetIsTimerGoing())
                {
                    UpdateLeftTime();
                }
                else if(shouldUpdateTimeLeft)
                {
                    // Switches once to the placeholder, after which LateUpdate does no more time
                    // work.
                    shouldUpdateTimeLeft = false;
                    AbortUpdatingLeftTime();
                }
            }
        }
    }

    public void OnApplyClicked()
    {
        canvas = GetComponent<Canvas>();
        canvas.worldCamera = GameObject.Find("UI Camera").GetComponent<Camera>();

        UITM = GameObject.Find("Game Manager").GetComponent<UITextManager>();
        UITM.basicUITextList.AddRange(hintUITextList);
        UITM.basicUITextList.Add(hintPanelTimeText);
        UITM.basicUITextList.Add(hintPanelNumText);
    }

    /// <summary>
    /// Must run while the targets still hold the bare translated labels; once the update methods
    /// write into the same Text, this would capture the formatted strings instead.
    /// </summary>
    public void StoreTranslatedText()
    {
        hintPanelTimeStr = hintPanelTimeText.target.text;
        hintPanelNumStr = hintPanelNumText.target.text;
    }

    private void InitializeText()
    {
        if (shouldUpdateTimeLeft)
        {
            UpdateLeftTime();
        }
        UpdateLeftHintNum(hbm.GetLeftHintNum());
    }

    private void UpdateLeftTime()
    {
        float leftTime = hbm.GetLeftTime();
        // Whole seconds are split into minutes and seconds: 125.7 becomes 125, shown as 2m 5s.
        hintPanelTimeText.target.text = string.Format("{0}: {1}m {2}s", hintPanelTimeStr, (int)leftTime / 60, (int)leftTime % 60);
    }

    private void AbortUpdatingLeftTime()
    {
        hintPanelTimeText.target.text = string.Format("{0}: -", hintPanelTimeStr);
    }

    private void UpdateViewportSelBtn()
    {
        // Array order is top, left, front, so it needs at least three entries.
        bool[] hintBtnInteractable = hbm.GetHintBtnInteractable();
        hintTopBtn.interactable = hintBtnInteractable[0];
        hintLeftBtn.interactable = hintBtnInteractable[1];
        hintFrontBtn.interactable = hintBtnInteractable[2];
    }

    public void UpdateLeftHintNum(int newHintNum)
    {
        hintPanelNumText.target.text = string.Format("{0}: {1}", hintPanelNumStr, newHintNum);
    }

    public void UpdateHintPanelOKBtnStatus(bool interactable)
    {
        hintPanelOKBtn.interactable = interactable;
    }

    public void OnHintPanelOKBtnClicked()
    {
        // The second step of the dialog replaces the first panel.
        hintPanel.SetActive(false);
        hintSelPanel.SetActive(true);
    }

    public void OnViewportSelBtnClicked(int viewport)
    {
        // Passes the viewport index straight to hbm; this class changes no panels after it.
        hbm.UseHint(viewport);
    }
}
