/*
 * Turns horizontal drags into day changes on the parent PlayPanel: a long enough drag moves one
 * day, and the day scroll view is moved to match. Swipes stay off after DisableSwipeDetection
 * until the object is enabled again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeDetection : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    PlayPanel playPanel;
    DayScrollView dayScrollView;
    Vector2 lastPosition;

    int buttonNum;

    float threshold;

    bool interactable = true;

    void Start()
    {
        playPanel = transform.parent.GetComponent<PlayPanel>();
        dayScrollView = transform.parent.Find("Day Selection Panel").Find("Day Scroll View").GetComponent<DayScrollView>();

        buttonNum = playPanel.buttonList.Count;

        // On a screen 1080 pixels wide the threshold is 216, so shorter drags change nothing.
        threshold = Screen.width / 5f;
    }

    void OnEnable()
    {
        interactable = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Measures from where the pointer was pressed, so the whole gesture counts.
        lastPosition = eventData.pressPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }

        float dx = (eventData.position - lastPosition).x;

        // Dragging right goes to the previous day, and dragging left to the next.
        if (dx > threshold)
        {
            OnSwiped(-1);
        }
        else if (dx < -threshold)
        {
            OnSwiped(1);
        }
    }

    public void OnSwiped(int direction)
    {
        int newDay = playPanel.curDay + direction;
        // Swipes past the first or last day are ignored.
        if (newDay >= 0 && newDay < buttonNum)
        {
            playPanel.OnDayButtonClicked(newDay);
            dayScrollView.SetDestination(newDay);
        }
    }

    public void DisableSwipeDetection()
    {
        interactable = false;
    }
}
