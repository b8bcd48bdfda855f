/*
 * Runs a stage with a single guide panel. Its script starts at once, and input is locked when any
 * script reaches its last line. One second after this stage's own script has been displayed, the
 * guide panel opens over a blurred UI camera. AfterGoalAchieved ends the stage by saving the
 * result and showing the goal panel after GAME_CLEAR_NOTICE_DELAY seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stage105Manager : StageManager
{
    public string scriptFileName;
    public GameObject guidePanel;
    public Text scriptText;

    private void Start()
    {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();
        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, true, true);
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
        // Runs for every script file, unlike AfterLastLineDisplayed below, which reacts only to
        // scriptFileName.
        GetComponent<ScreenTouch>().isTouchEnabled = false;
        SetButtonInteractable(false);
        foreach (Image temp in imageList)
        {
            temp.raycastTarget = false;
        }
    }

    public override void AfterLastLineDisplayed(string scriptFile)
    {
        if (scriptFile.Equals(scriptFileName))
        {
            StartCoroutine(WaitAndShowPanel(guidePanel, 1.0f));
        }
    }

    public override void AfterItemDropped(GameObject item)
    {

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
        // Touch stays off and raycasts are restored before the delay, then the blur is enabled and
        // the panel activated.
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
