// Stand-in for Unity's 2D physics queries (boxes, rays) and its 3D raycast, which has no 3D colliders to hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Boxes are axis-aligned around transform.position plus offset. Raycast tests the first
    /// enabled BoxCollider2D of each active object and keeps the nearest hit.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// The transform's scale and rotation are ignored here, unlike Unity, where both shape the
        /// box.
        /// </summary>
        Vector2 Min { get { return new Vector2(transform.position.x + offset.x - size.x / 2, transform.position.y + offset.y - size.y / 2); } }
        Vector2 Max { get { return new Vector2(transform.position.x + offset.x + size.x / 2, transform.position.y + offset.y + size.y / 2); } }

        internal bool Overlaps(BoxCollider2D other)
        {
            return Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y;
        }

        // Distance along the ray to the box, 0 when the ray starts inside it; -1 when it misses within the distance.
        internal float Cast(Vector2 origin, Vector2 direction, float distance)
        {
            float near = 0, far = distance;
            float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, lo = { Min.x, Min.y }, hi = { Max.x, Max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis]) return -1;
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            return near;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal static List<BoxCollider2D> ActiveBoxes()
        {
            var boxes = new List<BoxCollider2D>();
            foreach (GameObject go in Host.objects)
            {
                var box = go.GetComponent<BoxCollider2D>();
                if (box != null && box.enabled && go.activeInHierarchy) boxes.Add(box);
            }
            return boxes;
        }

        // The nearest box the ray meets within the distance; the direction counts only for its heading.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var heading = new Vector2(direction.x / length, direction.y / length);
            var hit = new RaycastHit2D();
            foreach (BoxCollider2D box in ActiveBoxes())
            {
                float d = box.Cast(origin, heading, distance);
                if (d >= 0 && (hit.collider == null || d < hit.distance))
                {
                    hit.collider = box;
                    hit.distance = d;
                }
            }
            return hit;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
    }
}
