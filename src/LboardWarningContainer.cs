/*
 * On start, keeps the warning container horizontally inside the base screen width by converting
 * its x position to canvas space and clamping it.
 */
using UnityEngine;

public class LboardWarningContainer : MonoBehaviour
{
    private void Start()
    {
        RectTransform containerRectTransform = GetComponent<RectTransform>();
        // Relies on the grandparent being the scroll view, with a RectTransform.
        RectTransform scrollviewRectTransform = transform.parent.parent.GetComponent<RectTransform>();
        float scrollviewAnchoredPositionX = scrollviewRectTransform.anchoredPosition.x;
        float scrollviewHalfSizeDeltaX = scrollviewRectTransform.sizeDelta.x / 2;

        // containerX + scrollviewX + canvasX - scrollviewSizeX = checkCanvasX (! containerRectTransform.sizeDelta.x/2 ~ BASE_SCREEN_WIDTH - containerRectTransform.sizeDelta.x/2)
        float checkCanvasX = containerRectTransform.anchoredPosition.x + scrollviewAnchoredPositionX + ScreenTouch.BASE_SCREEN_WIDTH - scrollviewHalfSizeDeltaX;

        // Correct errors for position outside of customized screen size
        if ((checkCanvasX < containerRectTransform.sizeDelta.x/2) || (checkCanvasX > ScreenTouch.BASE_SCREEN_WIDTH - containerRectTransform.sizeDelta.x / 2)) {
            // The range from half-width to BASE_SCREEN_WIDTH minus half-width keeps the whole
            // container visible. For example, with a container 200 wide, a checkCanvasX of 50 is
            // clamped to 100, which moves the container right by 50.
            float targetCheckCanvasX = Mathf.Clamp(checkCanvasX, containerRectTransform.sizeDelta.x / 2, ScreenTouch.BASE_SCREEN_WIDTH - containerRectTransform.sizeDelta.x / 2);
            // Reverses the conversion above, so only x changes and y is kept.
            containerRectTransform.anchoredPosition = new Vector2(targetCheckCanvasX - scrollviewAnchoredPositionX - ScreenTouch.BASE_SCREEN_WIDTH + scrollviewHalfSizeDeltaX,
                                                                        containerRectTransform.anchoredPosition.y);
        }
    }
}
