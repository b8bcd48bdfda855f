/*
 * Eases a horizontal strip of day buttons so the chosen day lines up, moving the content toward a
 * target x each physics step. Enabling the view targets PlayPanel's current day, and any pointer
 * press on the view or a button stops the easing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DayScrollView : MonoBehaviour, IPointerDownHandler
{
    public RectTransform content;
    private PlayPanel playPanel;

    private int buttonNum;
    private float startPos, endPos;
    private float destination;
    private bool autoScrolling;

    public float threshold = 0.1f;
    public float interpolation = 0.1f;

    private void Awake()
    {
        playPanel = transform.parent.parent.GetComponent<PlayPanel>();
        buttonNum = playPanel.buttonList.Count;
        startPos = content.anchoredPosition.x;
        float buttonOffset = playPanel.buttonList[0].GetComponent<RectTransform>().anchoredPosition.x;
        float buttonLastPos = playPanel.buttonList[buttonNum - 1].GetComponent<RectTransform>().anchoredPosition.x;
        // Content shifts left by the distance from the first to the last button, so day 0 maps to
        // startPos and the last day to endPos.
        endPos = startPos - (buttonLastPos - buttonOffset);
    }

    private void FixedUpdate()
    {
        if (autoScrolling)
        {
            if (Mathf.Abs(content.anchoredPosition.x - destination) > threshold)
            {
                float interpol = Mathf.Lerp(content.anchoredPosition.x, destination, interpolation);
                content.anchoredPosition = new Vector2(interpol, content.anchoredPosition.y);
            }
        }
    }

    private void OnEnable()
    {
        SetDestination(playPanel.curDay);
    }

    public void SetDestination(int day)
    {
        // Example: startPos 0, endPos -800 and five buttons give a step of -200, so day 2 targets
        // -400.
        destination = startPos + ((endPos - startPos) / (buttonNum - 1) * day);
        autoScrolling = true;
    }

    public void OnButtonPointerDown()
    {
        autoScrolling = false;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        autoScrolling = false;
    }
}
