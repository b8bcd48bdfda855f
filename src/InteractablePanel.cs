/*
 * Lets the player drag a text panel across the screen and hang it on hangers. Each drag step
 * clamps the pointer inside a margin, projects it through the Midnight Camera and probes for a
 * HANGER-tagged collider. An empty hanger snaps the panel onto it, moving off releases it, and
 * each change plays a Midnight Manager sound. Ending a drag on a hanger resubmits the panel so the
 * shelf can be checked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractablePanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public int Index { get; set; }
    public bool IsAvailable { get; set; }

    public GameObject interactableText;

    private MidnightManager midnightManager;
    private Camera mainCamera;

    private InteractableTextHanger lastHanger;

    /// <summary>
    /// Margins in base-screen pixels; Start scales them by the ratio of the actual screen size to
    /// ScreenTouch's base size.
    /// </summary>
    private float paddingX = 160f;
    private float paddingY = 160f;

    // Use this for initialization
    void Start () {
        midnightManager = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
        mainCamera = GameObject.Find("Midnight Camera").GetComponent<Camera>();
        IsAvailable = true;
        
        paddingX = paddingX * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
        paddingY = paddingY * (Screen.height / ScreenTouch.BASE_SCREEN_HEIGHT);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(IsAvailable)
        {
            SetDraggedPosition(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsAvailable)
        {
            SetDraggedPosition(eventData);
        }
    }
    
    public void SetDraggedPosition(PointerEventData eventData)
    {
        RectTransform draggingPanelRT = this.GetComponent<RectTransform>();
        // Clamping keeps the pointer at least paddingX and paddingY pixels from every screen edge.
        float x = Mathf.Clamp(eventData.position.x, paddingX, Screen.width - paddingX);
        float y = Mathf.Clamp(eventData.position.y, paddingY, Screen.height - paddingY);
        
        // A z of 20 projects the pointer to a point 20 units in front of the camera.
        Vector3 dragPoint = mainCamera.ScreenToWorldPoint(new Vector3(x, y, 20));

        // With a zero direction the cast only reports a collider lying under the point itself.
        Ray2D ray = new Ray2D(dragPoint, Vector2.zero);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        if (hit.collider != null && hit.collider.tag == "HANGER")
        {
            // Hang interactable text panel on a hanger

            InteractableTextHanger tmpHanger = hit.collider.GetComponent<InteractableTextHanger>();
            // Hovering over the hanger already held changes nothing, and an occupied hanger is
            // ignored, so the panel either stays on its current hanger or keeps following the
            // pointer.
            if (lastHanger != tmpHanger && tmpHanger.CheckPanelEmpty())
            {
                draggingPanelRT.position = tmpHanger.transform.position;
                // Setting the world position and then zeroing local z keeps the panel on its
                // parent's plane.
                draggingPanelRT.localPosition = new Vector3(draggingPanelRT.localPosition.x, draggingPanelRT.localPosition.y, 0f);

                // The previous hanger is emptied first, which sets it back to blinking before the
                // new one takes the panel.
                if (lastHanger != null)
                {
                    lastHanger.SetPanel(null, false);
                }
                lastHanger = tmpHanger;
                lastHanger.SetPanel(this, false);

                midnightManager.hangerASRC.PlayOneShot(midnightManager.hangerOnSound);
            }
        }
        else
        {
            // Move interactable text panel alongside touch

            if(lastHanger != null)
            {
                lastHanger.SetPanel(null, false);
                lastHanger = null;

                midnightManager.hangerASRC.PlayOneShot(midnightManager.hangerOffSound);
            }
        }

        // Only a panel with no hanger follows the pointer; a hung panel stays snapped.
        if (lastHanger == null)
        {
            draggingPanelRT.position = dragPoint;
            draggingPanelRT.localPosition = new Vector3(draggingPanelRT.localPosition.x, draggingPanelRT.localPosition.y, 0f);
        }
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        // Dropping repeats SetPanel with isTouchOver true, which is what makes the hanger ask the
        // shelf whether every slot is correct.
        if (IsAvailable && lastHanger != null)
        {
            lastHanger.SetPanel(this, true);
        }
    }
    
    public void SetText(string text)
    {
        interactableText.GetComponent<Text>().text = text;
    }

    public void DisablePanel()
    {
        IsAvailable = false;
        // Marking the panel unavailable first stops further drags during the two-second wait
        // before it is destroyed.
        interactableText.GetComponent<Animator>().SetTrigger("Fade-out");

        this.Invoke("DestroyPanel", 2);
    }

    private void DestroyPanel()
    {
        Destroy(this.gameObject);
    }
    
}
