/*
 * Once at Start, rescales the RectTransform's anchored position by how far the current screen
 * departs from the base resolution.
 */
using UnityEngine;

public class RelativePositionedRect : MonoBehaviour
{
    public float multiplier = 1;
    public Direction direction = Direction.BOTH;
    public bool useRatioXoverY = true;
    public MinMaxSetting minmax;

    private void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();

        if (rt != null)
        {
            Vector2 v2 = rt.anchoredPosition;

            // Set the argument as linear
            float ratioX = Screen.width / ScreenTouch.BASE_SCREEN_WIDTH;
            float ratioY = Screen.height / ScreenTouch.BASE_SCREEN_HEIGHT;
            float tfRatio = ratioX / ratioY;

            // With useRatioXoverY, x follows the aspect-ratio change and y its inverse, so only
            // the screen's shape matters, not its size.
            float rX = useRatioXoverY ? tfRatio : ratioX;
            float rY = useRatioXoverY ? 1 / tfRatio : ratioY;

            // Limit the linearity
            if (minmax == MinMaxSetting.HIGHER_THAN_ONE)
            {
                rX = Mathf.Max(rX, 1);
                rY = Mathf.Max(rY, 1);
            }
            else if (minmax == MinMaxSetting.LOWER_THAN_ONE)
            {
                rX = Mathf.Min(rX, 1);
                rY = Mathf.Min(rY, 1);
            }

            float newX = v2.x * rX;
            float newY = v2.y * rY;

            // multiplier blends the original and scaled values: x = 100, rX = 1.2 and multiplier
            // 0.5 give 110; 0 leaves the position unchanged.
            float resultX = direction == Direction.BOTH || direction == Direction.WIDTH ? (1 - multiplier) * v2.x + multiplier * newX : v2.x;
            float resultY = direction == Direction.BOTH || direction == Direction.HEIGHT ? (1 - multiplier) * v2.y + multiplier * newY : v2.y;

            rt.anchoredPosition = new Vector2(resultX, resultY);
        }
    }
}
