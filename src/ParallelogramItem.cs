/*
 * Reshapes the four-point PolygonCollider2D of a parallelogram item after a size step, choosing a
 * branch by exact item name. Each vertex shifts by none, half or all of sizeDelta on each axis
 * according to its array index, so the collider's point order must match what the branch expects.
 * Names that match no branch leave the collider as it is.
 */
using UnityEngine;

public class ParallelogramItem : Item
{
    public override void ChangeColliderSize(int sizeDelta)
    {
        PolygonCollider2D col = GetComponent<PolygonCollider2D>();

        if(itemName.Equals("Parallelogram Narrow L Overall"))
        {
            // Narrow L: points 0 and 3 rise by sizeDelta while points 1 and 2 move right by it, so
            // with delta 2 each point moves 2 along one axis only.
            Vector2 leftTopPoint = new Vector2(col.points[0].x, col.points[0].y + sizeDelta);
            Vector2 rightTopPoint = new Vector2(col.points[1].x + sizeDelta, col.points[1].y);
            Vector2 rightBotPoint = new Vector2(col.points[2].x + sizeDelta, col.points[2].y);
            Vector2 leftBotPoint = new Vector2(col.points[3].x, col.points[3].y + sizeDelta);
            Vector2[] points = { leftTopPoint, rightTopPoint, rightBotPoint, leftBotPoint };
            col.points = points;
        }
        else if(itemName.Equals("Parallelogram Narrow R Overall"))
        {
            // Narrow R: points 0 and 3 move diagonally by sizeDelta, while 1 and 2 are copied
            // unchanged and hold that side in place.
            Vector2 rightBotPoint = new Vector2(col.points[0].x + sizeDelta, col.points[0].y + sizeDelta);
            Vector2 rightTopPoint = new Vector2(col.points[1].x, col.points[1].y);
            Vector2 leftTopPoint = new Vector2(col.points[2].x, col.points[2].y);
            Vector2 leftBotPoint = new Vector2(col.points[3].x + sizeDelta, col.points[3].y + sizeDelta);
            Vector2[] points = { rightBotPoint, rightTopPoint, leftTopPoint, leftBotPoint };
            col.points = points;
        }
        else if(itemName.Equals("Parallelogram Wide L Overall"))
        {
            // Wide L mixes half and full steps: with delta 2, point 1 moves right 1, point 2 moves
            // right 2, and point 3 moves right 1 and up 2.
            Vector2 leftTopPoint = new Vector2(col.points[0].x, col.points[0].y + sizeDelta);
            Vector2 rightTopPoint = new Vector2(col.points[1].x + sizeDelta * 0.5f, col.points[1].y);
            Vector2 rightBotPoint = new Vector2(col.points[2].x + sizeDelta, col.points[2].y);
            Vector2 leftBotPoint = new Vector2(col.points[3].x + sizeDelta * 0.5f, col.points[3].y + sizeDelta);
            Vector2[] points = { leftTopPoint, rightTopPoint, rightBotPoint, leftBotPoint };
            col.points = points;
        }
        else if(itemName.Equals("Parallelogram Wide R Overall"))
        {
            // Wide R: point 1 stays, points 0 and 2 move half across, point 0 also rises by the
            // full delta, and point 3 moves by the full delta on both axes.
            Vector2 rightBotPoint = new Vector2(col.points[0].x + sizeDelta * 0.5f, col.points[0].y + sizeDelta);
            Vector2 rightTopPoint = new Vector2(col.points[1].x, col.points[1].y);
            Vector2 leftTopPoint = new Vector2(col.points[2].x + sizeDelta * 0.5f, col.points[2].y);
            Vector2 leftBotPoint = new Vector2(col.points[3].x + sizeDelta, col.points[3].y + sizeDelta);
            Vector2[] points = { rightBotPoint, rightTopPoint, leftTopPoint, leftBotPoint };
            col.points = points;
        }
    }
}
