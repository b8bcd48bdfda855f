using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage row of the play panel. Locked rows cannot be chosen; completed rows show their score.
/// Choosing a row loads its scene, or for the first stage of a day that day's midnight scene.
/// </summary>
public class StageStatus : MonoBehaviour
{
    public Text title;
    public Text explanationText;

    private MainMenuManager mainMenuManager;
    private StageCompletionStatus status;
    private string sceneName;

    private void Awake()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        GetComponent<Button>().onClick.AddListener(OnStageClicked);
    }

    private void OnEnable()
    {
        // Rows come back pressable when shown again after SetInteractableFalse.
        GetComponent<Button>().interactable = status != StageCompletionStatus.LOCKED;
    }

    public void SetStageName(string stage, bool firstOfDay, int day)
    {
        // A day opens with its midnight scene, whose next scene is the day's first stage.
        sceneName = firstOfDay ? "StageM0" + day : stage;
    }

    public void SetStageStatus(StageCompletionStatus newStatus, string text)
    {
        status = newStatus;
        GetComponent<Button>().interactable = status != StageCompletionStatus.LOCKED;

        if (status == StageCompletionStatus.COMPLETED)
        {
            explanationText.text = text;
            explanationText.gameObject.SetActive(true);
        }
        else
        {
            explanationText.gameObject.SetActive(false);
        }
    }

    public void SetInteractableFalse()
    {
        GetComponent<Button>().interactable = false;
    }

    private void OnStageClicked()
    {
        if (status == StageCompletionStatus.LOCKED)
        {
            return;
        }

        mainMenuManager.PlayUIPositiveSound();
        mainMenuManager.playPanel.DisableAllButtons();
        mainMenuManager.LoadSelectedScene(sceneName);
    }
}
