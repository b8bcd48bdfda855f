/*
 * Pages through a list of guide panels with prev, next and done buttons, showing one page at a
 * time. OnEnable resets to the first page and makes the buttons interactable again; for the
 * in-game guide it also marks the guide as open on ScreenTouch. OpenPage moves by a relative
 * offset from curPageNumber and chooses which buttons are visible on the first, last and middle
 * pages. Done makes every button non-interactable. It then either restores game input and hides
 * the panel, or hands control back to HowToPanel's section selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuidePanel : MonoBehaviour {

    public List<GameObject> panelList;
    public GameObject prevButton;
    public GameObject nextButton;
    public GameObject doneButton;
    public GameObject backButton;

    public AudioSource prevASRC;
    public AudioSource nextASRC;
    public AudioSource doneASRC;

    public HowToPanel howToPanel;

    /// <summary>
    /// OpenPage indexes panelList with this value directly, so it must stay between 0 and Count -
    /// 1; the button visibility on the first and last page keeps it there.
    /// </summary>
    public int curPageNumber;
    public bool isInGameGuide = true;

    GameObject curPage;
    GameObject gameManager;

    ScreenTouch screenTouch;

    void OnEnable()
    {
        // Reset before OpenPage(0) so that an offset of 0 lands on the first page.
        curPageNumber = 0;
        prevButton.GetComponent<Button>().interactable = true;
        nextButton.GetComponent<Button>().interactable = true;
        doneButton.GetComponent<Button>().interactable = true;
        if (backButton != null)
        {
            backButton.GetComponent<Button>().interactable = true;
        }
        if (isInGameGuide)
        {
            gameManager = GameObject.Find("Game Manager");
            screenTouch = gameManager.GetComponent<ScreenTouch>();
            screenTouch.isGuideOpened = true;
        }
        OpenPage(0);
    }

    private void OpenPage(int direction)
    {
        // curPage survives a disable, so on reopening the previously shown page is hidden here.
        if(curPage != null && curPage.activeInHierarchy)
        {
            curPage.SetActive(false);
        }
        curPageNumber = curPageNumber + direction;
        curPage = panelList[curPageNumber];
        curPage.SetActive(true);

        // set the button interactive.
        if (curPageNumber == 0)
        {
            prevButton.SetActive(false);
            // A one-page guide's first page is also its last, so it shows done instead of next.
            nextButton.SetActive(panelList.Count > 1);
            doneButton.SetActive(panelList.Count == 1);
            if (backButton != null)
            {
                backButton.SetActive(true);
            }
        }
        else if(curPageNumber == panelList.Count - 1)
        {
            prevButton.SetActive(true);
            nextButton.SetActive(false);
            doneButton.SetActive(true);
            if (backButton != null)
            {
                backButton.SetActive(false);
            }
        }
        else
        {
            prevButton.SetActive(true);
            nextButton.SetActive(true);
            doneButton.SetActive(false);
            if (backButton != null)
            {
                backButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Relies on gameManager and screenTouch found in OnEnable, which happens only for the in-game
    /// guide; HintManager is optional.
    /// </summary>
    private void ReturnToGame()
    {
        screenTouch.isTouchEnabled = true;
        screenTouch.isGuideOpened = false;
        gameManager.GetComponent<StageManager>().SetButtonInteractable(true);

        if(gameManager.GetComponent<HintManager>())
        {
            gameManager.GetComponent<HintManager>().ShowNextHint();
        }

        GameObject.Find("UI Camera").GetComponent<UICameraManager>().DisableBlur();
    }

    public void OnPrevButtonClicked()
    {
        prevASRC.Play();
        OpenPage(-1);
    }

    public void OnNextButtonClicked()
    {
        nextASRC.Play();
        OpenPage(1);
    }

    public void OnDoneButtonClicked()
    {
        doneASRC.Play();
        // OnEnable makes these interactable again the next time the panel opens.
        prevButton.GetComponent<Button>().interactable = false;
        nextButton.GetComponent<Button>().interactable = false;
        doneButton.GetComponent<Button>().interactable = false;
        if (backButton != null)
        {
            backButton.GetComponent<Button>().interactable = false;
        }
        if (isInGameGuide)
        {
            ReturnToGame();
            gameObject.SetActive(false);
        }
        else
        {
            // This branch leaves the GameObject active; HowToPanel switches the view back itself.
            if(howToPanel != null)
            {
                howToPanel.ShowSectionSelection();
            }
        }
    }
}
