/*
 * Drives the main menu's staggered open and close animation and sends each main button's click to
 * its panel. OnEnable starts a coroutine that reveals the logo, then the buttons in list order,
 * then the achievement and language buttons. A click calls CloseButtons, which clears canAnimate,
 * blocks input and runs the closing coroutine. That coroutine plays every Close trigger, opens the
 * panel matching the clicked index, and hides all elements and this GameObject, so the next enable
 * starts from the same hidden state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour
{
    public Animator logoAnim;
    public Animator achvButtonAnim;
    public Animator langButtonAnim;

    public List<MainPanelButton> buttonList;

    public LeaderboardPanel leaderboardPanel;
    public PlayPanel playPanel;
    public HowToPanel howToPanel;
    public SettingsPanel settingsPanel;

    public GameObject lboardUpdateIndicator1;

    /// <summary>
    /// Seconds between reveal steps; half of it is used before the first button and between the
    /// achievement and language buttons.
    /// </summary>
    public float buttonOpeningGap = 0.25f;
    public float buttonClosingGap = 0.25f;

    private MainMenuManager mainMenuManager;
    /// <summary>
    /// Cleared by CloseButtons so a reveal still in progress stops activating buttons; reset on
    /// every enable.
    /// </summary>
    private bool canAnimate = true;

    private void Awake()
    {
        logoAnim.gameObject.SetActive(false);

        foreach (MainPanelButton button in buttonList)
        {
            button.gameObject.SetActive(false);
        }

        achvButtonAnim.gameObject.SetActive(false);
        langButtonAnim.gameObject.SetActive(false);

        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
    }

    private void OnEnable()
    {
        // The coroutine waits before it first checks canAnimate, so setting the flag right after
        // starting it still takes effect.
        OpenButtons();
        canAnimate = true;

        if (mainMenuManager.isAllCleared && PlayerPrefs.GetInt(SaveAndLoad.LBOARD_UPDATE_CHECKED_1, 0) == 0)
        {
            lboardUpdateIndicator1.SetActive(true);
        }
    }

    public void OpenButtons()
    {
        StartCoroutine(OpenButtonsCoroutine());
    }

    IEnumerator OpenButtonsCoroutine()
    {
        // With the default 0.25 and four buttons, the logo appears at 0.25 s, the buttons at
        // 0.375, 0.625, 0.875 and 1.125 s, achievements at 1.375 s and language at 1.5 s.
        yield return new WaitForSeconds(buttonOpeningGap);

        logoAnim.gameObject.SetActive(true);

        yield return new WaitForSeconds(buttonOpeningGap * 0.5f);

        foreach (MainPanelButton button in buttonList)
        {
            if (canAnimate)
            {
                button.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(buttonOpeningGap);
        }

        // A close that started meanwhile keeps these hidden and disabled.
        if (!canAnimate) yield break;

        achvButtonAnim.GetComponent<Button>().interactable = true;
        langButtonAnim.GetComponent<Button>().interactable = true;

        achvButtonAnim.gameObject.SetActive(true);
        yield return new WaitForSeconds(buttonOpeningGap * 0.5f);
        langButtonAnim.gameObject.SetActive(true);
    }

    public void CloseButtons(int index)
    {
        canAnimate = false;

        if (lboardUpdateIndicator1.activeInHierarchy)
        {
            lboardUpdateIndicator1.SetActive(false);
        }

        foreach (MainPanelButton mpb in buttonList)
        {
            mpb.isInteractive = false;
        }

        langButtonAnim.GetComponent<Button>().interactable = false;
        achvButtonAnim.GetComponent<Button>().interactable = false;

        StartCoroutine(CloseButtonsCoroutine(index));
    }

    IEnumerator CloseButtonsCoroutine(int index)
    {
        logoAnim.SetTrigger("Close");

        for (int i = 0; i < buttonList.Count; i++)
        {
            // The clicked button already played its own Clicked trigger, so it is skipped and adds
            // no wait: with four buttons and index 1, three 0.25 s waits, two 0.125 s waits and
            // 1.5 s follow, and the panel opens 2.5 s after the click.
            if (i != index)
            {
                yield return new WaitForSeconds(buttonClosingGap);
                buttonList[i].buttonAnim.SetTrigger("Close");
            }
        }

        yield return new WaitForSeconds(buttonClosingGap * 0.5f);
        achvButtonAnim.SetTrigger("Close");
        yield return new WaitForSeconds(buttonClosingGap * 0.5f);
        langButtonAnim.SetTrigger("Close");

        // Open the panel corresponding to the chosen button
        yield return new WaitForSeconds(buttonClosingGap * 6f);

        // An index outside 0 to 3 opens no panel, but the main panel still hides itself below.
        switch (index)
        {
            case 0:
                leaderboardPanel.gameObject.SetActive(true);
                if (PlayerPrefs.GetInt(SaveAndLoad.LBOARD_UPDATE_CHECKED_1, 0) == 0)
                {
                    PlayerPrefs.SetInt(SaveAndLoad.LBOARD_UPDATE_CHECKED_1, 1);
                }
                break;

            case 1:
                playPanel.gameObject.SetActive(true);
                break;

            case 2:
                howToPanel.gameObject.SetActive(true);
                break;

            case 3:
                settingsPanel.gameObject.SetActive(true);
                break;
        }
        
        foreach (MainPanelButton button in buttonList)
        {
            button.gameObject.SetActive(false);
        }

        logoAnim.gameObject.SetActive(false);
        achvButtonAnim.gameObject.SetActive(false);
        langButtonAnim.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
