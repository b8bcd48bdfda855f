/*
 * Forwards a pointer click on this overlay to the HomeManager that Start finds on the Game
 * Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomeOverlayPanel : MonoBehaviour, IPointerClickHandler {
	
    private HomeManager hm;

	void Start () {
        hm = GameObject.Find("Game Manager").GetComponent<HomeManager>();
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        hm.OnHomeOverlayPanelClicked();
    }
}
