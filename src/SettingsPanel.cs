using System.Collections;
using UnityEngine;

/// <summary>
/// Main menu settings panel; its back button (a MainPanelButton with index -1) returns to the main
/// panel.
/// </summary>
public class SettingsPanel : MainMenuPanel
{
    public MainMenuManager mainMenuManager;
    public Animator anim;

    private void Awake()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        mainPanel = GameObject.Find("Main Panel").GetComponent<MainPanel>();
    }

    private void OnEnable()
    {
        mainMenuManager.PauseRandomGlitch();
    }

    public override IEnumerator OpenMainPanelCoroutine()
    {
        anim.SetTrigger("Close");
        yield return new WaitForSeconds(openMainDelay / 2);

        mainMenuManager.ResumeRandomGlitch();
        mainPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
