/*
 * Main-menu panel that lists guide sections as buttons and swaps in the content picked from them.
 * Awake numbers each SectionButton by its list position and hides it; OnEnable pauses the menu
 * glitch effect and reveals the buttons one by one. ShowGuide shows a single content object and
 * rebinds the shared prev, next, done and back buttons to that object's GuidePanel.
 * OpenMainPanelCoroutine closes the buttons in turn, then returns to the main panel and resumes
 * the glitch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HowToPanel : MainMenuPanel {

    // Others
    public float buttonAnimationGap = 0.125f;

	public MainMenuManager mainMenuManager;
    public Animator anim;
    public List<SectionButton> buttonList;
    public List<GameObject> contentList;

    //buttons
    public Button prevButton;
    public Button nextButton;
    public Button doneButton;
    public Button backButton;

    void Awake()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        mainPanel = GameObject.Find("Main Panel").GetComponent<MainPanel>();

        for (int i = 0; i < buttonList.Count; i++)
        {
            SectionButton button = buttonList[i];

            button.SetIndex(i);
            // Kept hidden until the OnEnable coroutine reveals them in order.
            button.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        mainMenuManager.PauseRandomGlitch();
        StartCoroutine(OpenSectionButtons());
    }

    public void ShowGuide(int index)
    {
        foreach(SectionButton button in buttonList)
        {
            button.isInteractive = false;
        }

        // Every content object is hidden before the chosen one is shown, so only one guide is ever
        // active.
        for (int i = 0; i < contentList.Count; i++)
        {
            contentList[i].SetActive(false);
        }

        contentList[index].SetActive(true);

        GuidePanel curGuidePanel = contentList[index].GetComponent<GuidePanel>();

        // Clears the listeners added for the previous guide so clicks reach only the current
        // GuidePanel.
        prevButton.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();
        doneButton.onClick.RemoveAllListeners();
        backButton.onClick.RemoveAllListeners();

        prevButton.onClick.AddListener(curGuidePanel.OnPrevButtonClicked);
        nextButton.onClick.AddListener(curGuidePanel.OnNextButtonClicked);
        doneButton.onClick.AddListener(curGuidePanel.OnDoneButtonClicked);
        // Back is bound to done as well, so it leaves the guide by the same route.
        backButton.onClick.AddListener(curGuidePanel.OnDoneButtonClicked);

        anim.SetTrigger("Content");
    }

    public void ShowSectionSelection()
    {
        SetButtonsInteractive();
        anim.SetTrigger("Section Selection");
    }

    private IEnumerator OpenSectionButtons()
    {
        foreach (SectionButton button in buttonList)
        {
            // The wait comes before each button: four buttons at 0.125 seconds finish appearing
            // after 0.5 seconds.
            yield return new WaitForSeconds(buttonAnimationGap);
            button.gameObject.SetActive(true);
        }
    }

    public void SetButtonsInteractive()
    {
        foreach(SectionButton button in buttonList)
        {
            button.isInteractive = true;
        }
    }

    public override IEnumerator OpenMainPanelCoroutine()
    {
        foreach (SectionButton button in buttonList)
        {
            // Interaction is locked before the close animations start.
            button.isInteractive = false;
        }
        foreach (SectionButton button in buttonList)
        {
            yield return new WaitForSeconds(buttonAnimationGap);
            button.GetComponent<Animator>().SetTrigger("Close");
        }
        // openMainDelay and mainPanel are inherited from MainMenuPanel; only half the delay is
        // waited after the last close trigger.
        yield return new WaitForSeconds(openMainDelay / 2);
        foreach (SectionButton button in buttonList)
        {
            button.gameObject.SetActive(false);
        }
        mainMenuManager.ResumeRandomGlitch();
        mainPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
