/*
 * Forwards every pointer click on this overlay to the HintButtonManager that Start finds on the
 * Game Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HintOverlayPanel : MonoBehaviour, IPointerClickHandler {
	
    private HintButtonManager hbm;

	void Start () {
        hbm = GameObject.Find("Game Manager").GetComponent<HintButtonManager>();
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        hbm.OnHintOverlayPanelClicked();
    }
}
