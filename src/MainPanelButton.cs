/*
 * Turns raw pointer events into a click with press, release and cancel animation triggers. The
 * click goes either back to the enclosing menu panel or into MainPanel's close sequence. A click
 * counts only when the pointer is released while still over the button, and each click disables
 * the button until it is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainPanelButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Animator buttonAnim;
    public MainMenuManager mainMenuManager;
    public MainPanel mainPanel;
    public int index;

    private bool isInside;
    public bool isInteractive = true;

    private void Awake()
    {
        // These lookups replace whatever references were assigned on the component.
        mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        mainPanel = GameObject.Find("Main Panel").GetComponent<MainPanel>();
    }

    private void OnEnable()
    {
        isInteractive = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isInteractive)
        {
            return;
        }

        buttonAnim.SetTrigger("Pressed");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isInteractive)
        {
            return;
        }

        if (!isInside)
        {
            isInside = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isInteractive)
        {
            return;
        }

        if (isInside)
        {
            isInside = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isInteractive)
        {
            return;
        }

        if (isInside)
        {
            OnButtonClicked();
        }
        else
        {
            // Released outside the button: the Normal trigger undoes the Pressed animation without
            // clicking.
            buttonAnim.SetTrigger("Normal");
        }
    }

    public void OnButtonClicked()
    {
        buttonAnim.SetTrigger("Clicked");

        // Index -1 marks a back button: it asks the MainMenuPanel on the parent, or failing that
        // the grandparent, to return to the main panel.
        if (index == -1)
        {
            // Play negative sound
            mainMenuManager.PlayUINegativeSound();

            if (transform.parent.GetComponent<MainMenuPanel>())
            {
                transform.parent.GetComponent<MainMenuPanel>().OpenMainPanel();
            }
            else if (transform.parent.parent.GetComponent<MainMenuPanel>())
            {
                transform.parent.parent.GetComponent<MainMenuPanel>().OpenMainPanel();
            }
        }
        else
        {
            // Play positive sound
            mainMenuManager.PlayUIPositiveSound();

            mainPanel.CloseButtons(index);
        }

        // Stops a second click from restarting the sequence; OnEnable sets it back.
        isInteractive = false;
    }
}
