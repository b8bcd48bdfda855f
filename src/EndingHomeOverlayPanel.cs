/*
 * Closes the ending's home panel when this UI element is clicked. The EndingManager is looked up
 * by object name once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EndingHomeOverlayPanel : MonoBehaviour, IPointerClickHandler
{
    private EndingManager endingManager;

    void Start()
    {
        if (GameObject.Find("Ending Manager"))
        {
            endingManager = GameObject.Find("Ending Manager").GetComponent<EndingManager>();
        }
    }

    // click screen and close panel in ending
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks do nothing if no object named "Ending Manager" existed when Start ran.
        if (endingManager != null)
        {
            endingManager.CloseHomePanel(false);
        }
    }
}
