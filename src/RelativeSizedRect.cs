/*
 * Once at Start, resizes the RectTransform through either its local scale or its size delta,
 * scaling x by the screen-width ratio to the base resolution and y by the width or height ratio.
 */
using UnityEngine;

public class RelativeSizedRect : MonoBehaviour
{
    /// <summary>
    /// Blend weight between the original and fully scaled size; while it is 0, the component
    /// changes nothing.
    /// </summary>
    public float multiplier;
    public bool keepRatio;
    public ResizeMode mode;
    public Direction direction = Direction.BOTH;

    private void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();

        if (rt != null)
        {
            if (mode == ResizeMode.SCALE)
            {
                Vector3 v3Cur = rt.localScale;

                float newX = v3Cur.x * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
                float newY = v3Cur.y;
                // keepRatio scales y by the width ratio as well, so the element keeps its
                // proportions; otherwise each axis follows its own screen dimension.
                if (keepRatio)
                {
                    newY = newY * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
                }
                else
                {
                    newY = newY * (Screen.height / ScreenTouch.BASE_SCREEN_HEIGHT);
                }

                float resultX = direction == Direction.BOTH || direction == Direction.WIDTH ? (1 - multiplier) * v3Cur.x + multiplier * newX : v3Cur.x;
                float resultY = direction == Direction.BOTH || direction == Direction.HEIGHT ? (1 - multiplier) * v3Cur.y + multiplier * newY : v3Cur.y;

                rt.localScale = new Vector3(resultX, resultY, v3Cur.z);
            }
            else if (mode == ResizeMode.DELTA)
            {
                Vector2 v2Cur = rt.sizeDelta;

                float newX = v2Cur.x * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
                float newY = v2Cur.y;
                if (keepRatio)
                {
                    newY = newY * (Screen.width / ScreenTouch.BASE_SCREEN_WIDTH);
                }
                else
                {
                    newY = newY * (Screen.height / ScreenTouch.BASE_SCREEN_HEIGHT);
                }

                // A width ratio of 1.5 with keepRatio and multiplier 1 turns a 200 by 100 size
                // delta into 300 by 150; any other mode leaves the rect untouched.
                float resultX = direction == Direction.BOTH || direction == Direction.WIDTH ? (1 - multiplier) * v2Cur.x + multiplier * newX : v2Cur.x;
                float resultY = direction == Direction.BOTH || direction == Direction.HEIGHT ? (1 - multiplier) * v2Cur.y + multiplier * newY : v2Cur.y;

                rt.sizeDelta = new Vector2(resultX, resultY);
            }
        }
    }
}
