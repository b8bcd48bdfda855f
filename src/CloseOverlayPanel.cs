/*
 * Clicking this element closes the close, rate and language panels through the scene's
 * MainMenuManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CloseOverlayPanel : MonoBehaviour, IPointerClickHandler
{
    private MainMenuManager mm;

    private void Start()
    {
        // Relies on a scene object named exactly "Main Menu Manager".
        mm = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        mm.ChangeClosePanelStatus(false);
        mm.ChangeRatePanelStatus(false);
        mm.ChangeLanguagePanelStatus(false);
    }
}
