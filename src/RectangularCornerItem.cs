/*
 * Grows an item's two box colliders, a vertical one and a horizontal one, by sizeDelta units along
 * their lengths, choosing by the item's name which box also moves sideways or up. Each box's size
 * grows by sizeDelta while its offset moves by half that, so one end stays put and only the other
 * end extends. Names other than the four matched ones leave both colliders unchanged.
 */
using System;
using UnityEngine;

public class RectangularCornerItem : Item
{
    public BoxCollider2D boxColVertical;
    public BoxCollider2D boxColHorizontal;

    public RectangularCornerItem() { }

	public override void ChangeColliderSize(int sizeDelta)
	{
        if(itemName.Equals("Rectangular Corner LT Overall"))
		{
            // Moving the centre by half the growth pins the lower edge: size.y 2 at offset 0 spans
            // -1 to 1, and with sizeDelta 1 it becomes size 3 at offset 0.5, spanning -1 to 2.
            boxColVertical.offset = new Vector2(boxColVertical.offset.x, boxColVertical.offset.y + sizeDelta * 0.5f);
            boxColVertical.size = new Vector2(boxColVertical.size.x, boxColVertical.size.y + sizeDelta);
            // Here the horizontal box also rises by the full sizeDelta, keeping it level with the
            // vertical box's extended top edge.
            boxColHorizontal.offset = new Vector2(boxColHorizontal.offset.x + sizeDelta * 0.5f, boxColHorizontal.offset.y + sizeDelta);
            boxColHorizontal.size = new Vector2(boxColHorizontal.size.x + sizeDelta, boxColHorizontal.size.y);
        }
        else if(itemName.Equals("Rectangular Corner LB Overall"))
        {
            boxColVertical.offset = new Vector2(boxColVertical.offset.x, boxColVertical.offset.y + sizeDelta * 0.5f);
            boxColVertical.size = new Vector2(boxColVertical.size.x, boxColVertical.size.y + sizeDelta);
            boxColHorizontal.offset = new Vector2(boxColHorizontal.offset.x + sizeDelta * 0.5f, boxColHorizontal.offset.y);
            boxColHorizontal.size = new Vector2(boxColHorizontal.size.x + sizeDelta, boxColHorizontal.size.y);
        }
        else if (itemName.Equals("Rectangular Corner RB Overall"))
        {
            // In the R variants the vertical box moves right by the full sizeDelta, following the
            // horizontal box's extended right edge.
            boxColVertical.offset = new Vector2(boxColVertical.offset.x + sizeDelta, boxColVertical.offset.y + sizeDelta * 0.5f);
            boxColVertical.size = new Vector2(boxColVertical.size.x, boxColVertical.size.y + sizeDelta);
            boxColHorizontal.offset = new Vector2(boxColHorizontal.offset.x + sizeDelta * 0.5f, boxColHorizontal.offset.y);
            boxColHorizontal.size = new Vector2(boxColHorizontal.size.x + sizeDelta, boxColHorizontal.size.y);
        }
        else if (itemName.Equals("Rectangular Corner RT Overall"))
        {
            boxColVertical.offset = new Vector2(boxColVertical.offset.x + sizeDelta, boxColVertical.offset.y + sizeDelta * 0.5f);
            boxColVertical.size = new Vector2(boxColVertical.size.x, boxColVertical.size.y + sizeDelta);
            boxColHorizontal.offset = new Vector2(boxColHorizontal.offset.x + sizeDelta * 0.5f, boxColHorizontal.offset.y + sizeDelta);
            boxColHorizontal.size = new Vector2(boxColHorizontal.size.x + sizeDelta, boxColHorizontal.size.y);
        }
    }
}
