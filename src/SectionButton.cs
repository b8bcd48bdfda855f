using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// How-to section button: a tap while interactive opens the guide at its list index.
/// </summary>
public class SectionButton : MonoBehaviour, IPointerClickHandler
{
    public HowToPanel howToPanel;
    public bool isInteractive = true;

    private int index;

    private void OnEnable()
    {
        // HowToPanel locks every button when it closes and shows them again one by one on opening.
        isInteractive = true;
    }

    public void SetIndex(int newIndex)
    {
        index = newIndex;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isInteractive)
        {
            return;
        }

        howToPanel.mainMenuManager.PlayUIPositiveSound();
        howToPanel.ShowGuide(index);
    }
}
