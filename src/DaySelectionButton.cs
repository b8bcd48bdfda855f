/*
 * One button in the day strip: a click reports its day to PlayPanel and scrolls the strip to it,
 * and a press stops any easing in progress. SetDay and SetPlayPanel must be called before a click,
 * since the click handler uses both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DaySelectionButton : MonoBehaviour, IPointerDownHandler
{
    public Button button;
    public Image bg;
    public Text text;
    public Color textSelectedColor;
    public Color textUnselectedColor;
    private PlayPanel playPanel;
    private DayScrollView dayScrollView;

    private int day;

    private void Start()
    {
        dayScrollView = transform.parent.parent.parent.GetComponent<DayScrollView>();
    }

    public void OnButtonClicked()
    {
        playPanel.OnDayButtonClicked(day);
        dayScrollView.SetDestination(day);
    }

    public void SetButtonStatus(bool selected)
    {
        // Disabling the selected button keeps the current day from being clicked again.
        if (selected)
        {
            button.interactable = false;
            bg.enabled = true;
            text.color = textSelectedColor;
        }
        else
        {
            button.interactable = true;
            bg.enabled = false;
            text.color = textUnselectedColor;
        }
    }

    public void SetDay(int newDay)
    {
        day = newDay;
    }

    public void SetPlayPanel(PlayPanel newPanel)
    {
        playPanel = newPanel;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        dayScrollView.OnButtonPointerDown();
    }
}
