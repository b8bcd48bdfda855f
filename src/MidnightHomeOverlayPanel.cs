/*
 * Closes the midnight home panel when this overlay is clicked, using a MidnightManager found at
 * Start; if none existed then, clicks do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MidnightHomeOverlayPanel : MonoBehaviour, IPointerClickHandler
{
    private MidnightManager midnightManager;

    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.Find("Midnight Manager"))
        {
            midnightManager = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (midnightManager != null)
        {
            midnightManager.CloseHomePanel(false);
        }
    }
}
