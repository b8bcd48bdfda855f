/*
 * Runs a tutorial stage that starts its script at once and shows two guide panels. The first opens
 * one second after the script's last line has been displayed, and the second half a second after
 * the first item drop. Before each panel, touch, buttons and image raycasts are turned off.
 * WaitAndShowPanel then turns the raycasts back on, blurs the UI camera and opens the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stage102Manager : StageManager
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
        // The file-name check means only this stage's own script locks input here.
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
        if (isFirstDropped == true)
        {
            GetComponent<ScreenTouch>().isTouchEnabled = false;
            SetButtonInteractable(false);
            foreach (Image temp in imageList)
            {
                temp.raycastTarget = false;
            }
            StartCoroutine(WaitAndShowPanel(secondGuidePanel, 0.5f));
        }

        // Set on every call, so it stays false after the first drop.
        isFirstDropped = false;
    }

    public override void AfterGameObjectBlinked(int eventIndex)
    {

    }

    IEnumerator WaitAndShowGoalPanel(bool isNewScore)
    {
        yield return new WaitForSeconds(GAME_CLEAR_NOTICE_DELAY);

        ShowGoalPanel(isNewScore);
    }

    /// <summary>
    /// Touch stays off; after delay seconds, 1.0 for the first panel and 0.5 for the second, the
    /// blur is enabled and the panel activated.
    /// </summary>
    IEnumerator WaitAndShowPanel(GameObject targetPanel, float delay)
    {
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
