/*
 * Grows or shrinks the object's BoxCollider2D by sizeDelta along the axes scalingType names, once
 * Item.ResizeItem has accepted a size step.
 */
using UnityEngine;

public class BoxColliderItem : Item
{
    public override void ChangeColliderSize(int sizeDelta)
    {
        BoxCollider2D col = GetComponent<BoxCollider2D>();
        if (scalingType == ItemScalingType.OVERALL)
        {
            // The offset moves by half the growth, so the bottom-left edge stays fixed: size 2 at
            // offset 1 with delta 1 becomes size 3 at offset 1.5, spanning 0..3 instead of 0..2.
            col.size = new Vector2(col.size.x + sizeDelta, col.size.y + sizeDelta);
            col.offset = new Vector2(col.offset.x + sizeDelta * 0.5f, col.offset.y + sizeDelta * 0.5f);
        }
        else if (scalingType == ItemScalingType.VERTICAL)
        {
            col.size = new Vector2(col.size.x, col.size.y + sizeDelta);
            col.offset = new Vector2(col.offset.x, col.offset.y + sizeDelta * 0.5f);
        }
        else if (scalingType == ItemScalingType.HORIZONTAL)
        {
            col.size = new Vector2(col.size.x + sizeDelta, col.size.y);
            col.offset = new Vector2(col.offset.x + sizeDelta * 0.5f, col.offset.y);
        }
    }
}
