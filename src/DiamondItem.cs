/*
 * Moves the four vertices of the object's PolygonCollider2D after a size step; only the exact name
 * "Diamond Overall" is handled, and other names leave it unchanged.
 */
using UnityEngine;

public class DiamondItem : Item
{
    public override void ChangeColliderSize(int sizeDelta)
    {
        PolygonCollider2D col = GetComponent<PolygonCollider2D>();
        if (itemName.Equals("Diamond Overall"))
        {
            // Points are read as left, top, right, bottom; delta 1 turns
            // (0,0.5),(0.5,1),(1,0.5),(0.5,0) into (0,1),(1,2),(2,1),(1,0).
            Vector2 leftPoint = new Vector2(col.points[0].x, col.points[0].y + sizeDelta * 0.5f);
            Vector2 topPoint = new Vector2(col.points[1].x + sizeDelta * 0.5f, col.points[1].y + sizeDelta);
            Vector2 rightPoint = new Vector2(col.points[2].x + sizeDelta, col.points[2].y + sizeDelta * 0.5f);
            Vector2 botPoint = new Vector2(col.points[3].x + sizeDelta * 0.5f, col.points[3].y);
            Vector2[] points = { leftPoint, topPoint, rightPoint, botPoint };
            col.points = points;
        }
    }
}
