/*
 * Runs a scripted stage with no goal handling. Input and buttons are blocked from the start, while
 * the home panel may still open, and the script plays without hints. While onEvent is set, the
 * first two displayed lines each glitch the UI and reveal a crack. The script's last line reveals
 * the third crack and brightens the in-game camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stage807Manager : StageManager {
    public string scriptFileName;
    public GameObject crack1, crack2, crack3;
    public Animator ingameCameraAnim;

    private ScriptManager scriptManager;
    private int eventCount;

    void Start() {
        startTime = Time.time;
        itemShelf = GameObject.Find("Item Shelf").GetComponent<ItemShelf>();

        scriptManager = GameObject.Find("Game Manager").GetComponent<ScriptManager>();
        scriptManager.StartDisplayingScript(scriptFileName, false, false);

        GetComponent<ScreenTouch>().isTouchEnabled = false;
        SetButtonInteractable(false);
        canOpenHomePanel = true;
        foreach(Image image in imageList) {
            image.raycastTarget = false;
        }
    }

    public override void AfterSingleGoalAchieved(int worldNum) { }

    public override void AfterGoalAchieved() {
    }

    public override void AfterSingleLineDisplayed(string scriptFile, int lineIndex) {
        if (onEvent) {
            if (eventCount == 0) {
                UICM.ActivateGlitch(3.0f, 0.8f);
                crack1.SetActive(true);
            } else if (eventCount == 1) {
                UICM.ActivateGlitch(3.0f, 0.8f);
                crack2.SetActive(true);
            }
            // eventCount advances only while onEvent is set, so lines outside events use up no
            // crack; from the third event line on, nothing more is shown.
            eventCount++;
        }
    }

    public override void AfterLastLineReached(string scriptFile) {
    }

    public override void AfterLastLineDisplayed(string scriptFile) {
        UICM.ActivateGlitch(3.0f, 0.8f);
        crack3.SetActive(true);

        ingameCameraAnim.SetTrigger("Brighten");
    }

    public override void AfterItemDropped(GameObject item) { }

    public override void AfterGameObjectBlinked(int eventIndex) { }
}
