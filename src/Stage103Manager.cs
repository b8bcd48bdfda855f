/*
 * Runs a tutorial stage whose script starts at once. The first guide panel opens one second after
 * that script's last line is displayed. The second opens half a second after the item named
 * "Rectangle Overall" is first dropped. Touch, buttons and image raycasts are shut off before each
 * panel, and WaitAndShowPanel turns the raycasts back on, enables the UI camera blur and activates
 * the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stage103Manager : StageManager
{
    public string scriptFileName;
    public GameObject firstGuidePanel;
    public GameObject secondGuidePanel;
    public Text scriptText;
    //===============================================
    private bool isFirstDropped = true;

    private void Start()
    {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();
        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, false, false);
    }

    public override void AfterSingleGoalAchieved(int worldNum)
    {

    }

    public override void AfterGoalAchieved()
    {
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isTouchEnabled = false;
        GameObject.Find("Game Manager").GetComponent<ScreenTouch>().isGameOver = true;

        bool isNewScore = SaveResult();

        GameObject.Find("UI Camera").GetComponent<UICameraManager>().ActivateGlitch(2f, 1f);
        StartCoroutine(WaitAndShowGoalPanel(isNewScore));
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex)
    {

    }

    public override void AfterLastLineReached(string scriptFile)
    {
        // Only this stage's own script locks input when its last line is reached.
        if (scriptFile.Equals(scriptFileName))
        {
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            SetButtonInteractable(false);
            foreach (Image temp in imageList)
            {
                temp.raycastTarget = false;
            }
        }
    }

    public override void AfterLastLineDisplayed(string scriptFile)
    {
        if (scriptFile.Equals(scriptFileName))
        {
            StartCoroutine(WaitAndShowPanel(firstGuidePanel, 1.0f));
        }
    }

    public override void AfterItemDropped(GameObject item)
    {
        // Both tests must hold: any other item does nothing here, and once the flag is cleared the
        // named item no longer opens the panel.
        if (isFirstDropped == true && item.name.Equals("Rectangle Overall"))
        {
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            SetButtonInteractable(false);
            foreach (Image temp in imageList)
            {
                temp.raycastTarget = false;
            }
            isFirstDropped = false;
            StartCoroutine(WaitAndShowPanel(secondGuidePanel, 0.5f));
        }
    }

    public override void AfterGameObjectBlinked(int eventIndex)
    {

    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore)
    {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);

        ShowGoalPanel(isNewScore);
    }

    IEnumerator WaitAndShowPanel(GameObject targetPanel, float delay)
    {
        // Raycasts come back on at once while touch stays off until the panel is activated after
        // the delay.
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        foreach (Image temp in imageList)
        {
            temp.raycastTarget = true;
        }
        yield return new WaitForSeconds(delay);
        GameObject.Find("UI Camera").GetComponent<UICameraManager>().EnableBlur();
        targetPanel.SetActive(true);
    }
}
