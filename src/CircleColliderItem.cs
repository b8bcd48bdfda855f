/*
 * Resizes a collider set of two circle fields plus the object's box collider after Item.ResizeItem
 * changes the size step. The overall case scales circleCol1 alone, while the linear cases slide
 * circleCol2 and stretch the box.
 */
using UnityEngine;

public class CircleColliderItem : Item
{
    /// <summary>
    /// circleCol1 changes only in the overall case, and circleCol2 changes only in the linear
    /// cases.
    /// </summary>
    public CircleCollider2D circleCol1, circleCol2;

    public override void ChangeColliderSize(int sizeDelta)
    {
        if (scalingType == ItemScalingType.OVERALL)
        {
            circleCol1.offset = new Vector2(circleCol1.offset.x + sizeDelta * 0.5f, circleCol1.offset.y + sizeDelta * 0.5f);
            // Radius and offset both grow by half, keeping the circle's lower-left bound in place:
            // radius 1 at (1,1) with delta 2 becomes radius 2 at (2,2), still reaching 0.
            circleCol1.radius = circleCol1.radius + sizeDelta * 0.5f;
        }
        else if (scalingType == ItemScalingType.HORIZONTAL)
        {
            // circleCol2 moves by the full delta, while the box grows by delta and recentres by
            // half, so the box still spans from the untouched circleCol1 to circleCol2.
            circleCol2.offset = new Vector2(circleCol2.offset.x + sizeDelta, circleCol2.offset.y);
            BoxCollider2D bc = GetComponent<BoxCollider2D>();
            bc.offset = new Vector2(bc.offset.x + sizeDelta * 0.5f, bc.offset.y);
            bc.size = new Vector2(bc.size.x + sizeDelta, bc.size.y);
        }
        else if (scalingType == ItemScalingType.VERTICAL)
        {
            circleCol2.offset = new Vector2(circleCol2.offset.x, circleCol2.offset.y + sizeDelta);
            BoxCollider2D bc = GetComponent<BoxCollider2D>();
            bc.offset = new Vector2(bc.offset.x, bc.offset.y + sizeDelta * 0.5f);
            bc.size = new Vector2(bc.size.x, bc.size.y + sizeDelta);
        }
    }
}
