/*
 * Rescales a Text component's font size once at startup in proportion to screen width, optionally
 * doing the same for line spacing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelativeSizedText : MonoBehaviour
{
    public bool lineSpacing; // multiply line spacing as well?
    private Text text;
    public float multiplier = 1f;

    private void Start()
    {
        text = GetComponent<Text>();
        if (text != null)
        {
            float scale = text.fontSize * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
            // Blends original and scaled size: multiplier 0 keeps it, 1 takes the full scale; size
            // 20, width ratio 2, multiplier 0.5 gives 10 + 20 = 30, with the cast truncating
            // fractions.
            text.fontSize = (int) ((1f-multiplier) * text.fontSize + multiplier * scale);
            if (lineSpacing)
            {
                float scale2 = text.lineSpacing * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
                text.lineSpacing = (1f - multiplier) * text.lineSpacing + multiplier * scale2;
            }
        }
    }
}
