/*
 * Reshapes the three-point PolygonCollider2D of a triangle item after a size step, with one branch
 * per exact item name for four orientations. Each branch moves its vertices by zero, half or all
 * of sizeDelta on each axis, according to their array index. Names that match no branch leave the
 * collider unchanged.
 */
using UnityEngine;

public class IsoscelesTriangleItem : Item
{
    public override void ChangeColliderSize(int sizeDelta)
    {
        PolygonCollider2D col = GetComponent<PolygonCollider2D>();
        if (itemName.Equals("Isosceles Triangle Up Overall"))
        {
            // Up: point 0 stays, point 1 moves right by delta, and the apex moves half across and
            // full up, so (0,0),(1,0),(0.5,1) with delta 1 becomes (0,0),(2,0),(1,2).
            Vector2 rightPoint = new Vector2(col.points[1].x + sizeDelta, col.points[1].y);
            Vector2 topPoint = new Vector2(col.points[2].x + sizeDelta * 0.5f, col.points[2].y + sizeDelta);

            Vector2[] points = { col.points[0], rightPoint, topPoint };
            col.points = points;
        }
        else if(itemName.Equals("Isosceles Triangle Down Overall"))
        {
            // Down: point 1 keeps its y, so the shape grows upward and rightward from it, while
            // point 2 moves by the full delta on both axes.
            Vector2 leftPoint = new Vector2(col.points[0].x, col.points[0].y + sizeDelta);
            Vector2 botPoint = new Vector2(col.points[1].x + sizeDelta * 0.5f, col.points[1].y);
            Vector2 rightPoint = new Vector2(col.points[2].x + sizeDelta, col.points[2].y + sizeDelta);

            Vector2[] points = { leftPoint, botPoint, rightPoint };
            col.points = points;
        }
        else if(itemName.Equals("Isosceles Triangle Right Overall"))
        {
            Vector2 topPoint = new Vector2(col.points[0].x, col.points[0].y + sizeDelta);
            // Right: point 1 is copied unchanged and serves as the fixed vertex, while the other
            // two points move away from it.
            Vector2 botPoint = new Vector2(col.points[1].x, col.points[1].y);
            Vector2 rightPoint = new Vector2(col.points[2].x + sizeDelta, col.points[2].y + sizeDelta * 0.5f);

            Vector2[] points = { topPoint, botPoint, rightPoint };
            col.points = points;
        }
        else if(itemName.Equals("Isosceles Triangle Left Overall"))
        {
            // Left: point 0 rises by half and the other two points shift right by delta, so the
            // collider's point order must match these roles.
            Vector2 leftPoint = new Vector2(col.points[0].x, col.points[0].y + sizeDelta * 0.5f);
            Vector2 rightPoint = new Vector2(col.points[1].x + sizeDelta, col.points[1].y);
            Vector2 topRightPoint = new Vector2(col.points[2].x + sizeDelta, col.points[2].y + sizeDelta);
            Vector2[] points = { leftPoint, rightPoint, topRightPoint };
            col.points = points;
        }
    }
}
