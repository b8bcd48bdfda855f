/*
 * A language button that reports itself to MainMenuManager when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectionButton : MonoBehaviour
{

    private MainMenuManager mainMenuManager;
    public string language;
    public Button button;
    public GameObject langSelected;

    // Start is called before the first frame update
    void Start()
    {
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        // The lambda passes this button to the manager, so the manager knows which language was
        // chosen.
        button.onClick.AddListener(() => mainMenuManager.OnLanguageButtonClicked(this));
    }

    /// <summary>
    /// The selected marker is always the opposite of interactable.
    /// </summary>
    public void ChangeButtonInteractable(bool interactable) {
        button.interactable = interactable;
        langSelected.SetActive(!interactable);
    }
}
