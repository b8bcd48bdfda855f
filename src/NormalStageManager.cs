/*
 * Plays the script named by scriptFileName when the stage starts and ends the stage when
 * AfterGoalAchieved is called; the other hooks do nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NormalStageManager : StageManager
{
    public string scriptFileName;

    private void Start()
    {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();
        GameObject.Find("Game Manager").GetComponent<ScriptManager>().StartDisplayingScript(scriptFileName, true, false);
    }

    public override void AfterSingleGoalAchieved(int worldNum)
    {

    }

    public override void AfterGoalAchieved()
    {
        // Input is shut off and the game marked over before SaveResult. Its return value tells the
        // goal panel whether the score is new, and the panel appears GAME_CLEAR_NOTICE_DELAY
        // seconds after the glitch starts.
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

    }

    public override void AfterLastLineDisplayed(string scriptFile)
    {
        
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
}
