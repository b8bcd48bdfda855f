/*
 * Resizes a right-triangle item by moving chosen vertices of its PolygonCollider2D by sizeDelta,
 * with the vertices and axes picked by the item's name. Each branch builds a new three-point array
 * and assigns it to points so the collider takes the new shape. At least three points must exist,
 * and any points beyond the third are dropped. Names that don't match leave the collider
 * unchanged.
 */
using System;
using UnityEngine;

public class RightTriangleItem : Item
{
    public RightTriangleItem() { }

    public override void ChangeColliderSize(int sizeDelta)
	{
        PolygonCollider2D triangleCol = GetComponent<PolygonCollider2D>();

        if(itemName.Equals("Right Triangle LB Overall"))
		{
            // Example: points (0,1), (0,0), (1,0) with sizeDelta 1 become (0,2), (0,0), (2,0), so
            // both legs lengthen while point 1 stays put.
            Vector2 side1 = new Vector2(triangleCol.points[0].x, triangleCol.points[0].y + sizeDelta);
            Vector2 side2 = new Vector2(triangleCol.points[2].x + sizeDelta, triangleCol.points[2].y);
            Vector2[] points = new Vector2[] { side1, triangleCol.points[1], side2 };
            triangleCol.points = points;
        }
        else if (itemName.Equals("Right Triangle RB Overall"))
        {
            Vector2 side1 = new Vector2(triangleCol.points[1].x + sizeDelta, triangleCol.points[1].y);
            Vector2 side2 = new Vector2(triangleCol.points[2].x + sizeDelta, triangleCol.points[2].y + sizeDelta);
            Vector2[] points = new Vector2[] { triangleCol.points[0], side1, side2 };
            triangleCol.points = points;
        }
        else if (itemName.Equals("Right Triangle RT Overall"))
        {
            // Here all three vertices move, unlike the other branches, where one vertex keeps its
            // place.
            Vector2 side1 = new Vector2(triangleCol.points[0].x, triangleCol.points[0].y + sizeDelta);
            Vector2 side2 = new Vector2(triangleCol.points[1].x + sizeDelta, triangleCol.points[1].y);
            Vector2 side3 = new Vector2(triangleCol.points[2].x + sizeDelta, triangleCol.points[2].y + sizeDelta);
            Vector2[] points = new Vector2[] { side1, side2, side3 };
            triangleCol.points = points;
        }
        else if (itemName.Equals("Right Triangle LT Overall"))
        {
            Vector2 side1 = new Vector2(triangleCol.points[0].x, triangleCol.points[0].y + sizeDelta);
            Vector2 side2 = new Vector2(triangleCol.points[2].x + sizeDelta, triangleCol.points[2].y + sizeDelta);
            Vector2[] points = new Vector2[] { side1, triangleCol.points[1], side2 };
            triangleCol.points = points;
        }
    }
}
