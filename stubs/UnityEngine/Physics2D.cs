// Stand-in for Unity's 2D physics queries: point and ray casts against Box, Circle and Polygon colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        // The point, in the collider's local space, lies inside.
        internal abstract bool ContainsLocal(Vector2 p);
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override bool ContainsLocal(Vector2 p) => Mathf.Abs(p.x) <= size.x / 2f && Mathf.Abs(p.y) <= size.y / 2f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool ContainsLocal(Vector2 p) => p.x * p.x + p.y * p.y <= radius * radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                if ((points[i].y > p.y) != (points[j].y > p.y) &&
                    p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public struct Ray2D
    {
        public Vector2 origin, direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float Step = 0.01f;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        // A zero direction tests the origin; otherwise the ray is walked in small steps (up to 100 units).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            List<Collider2D> colliders = StubHost.Objects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var hits = new List<RaycastHit2D>();
            float length = direction.sqrMagnitude == 0f ? 0f : Mathf.Min(distance, 100f);
            Vector2 dir = direction.normalized;
            for (float d = 0f; d <= length; d += Step)
            {
                Vector2 p = origin + dir * d;
                foreach (Collider2D c in colliders.ToList())
                    if (c.OverlapPoint(p))
                    {
                        // The recorded point and distance are those of the first 0.01 step that
                        // falls inside, so they can lie up to one step past the edge, while Unity
                        // reports the exact crossing and has no 100-unit cap.
                        hits.Add(new RaycastHit2D { collider = c, point = p, distance = d });
                        colliders.Remove(c);
                    }
                if (length == 0f) break;
            }
            return hits.ToArray();
        }
    }
}
