// Stand-in for Unity's 2D physics queries: they test the active, enabled 2D colliders' boxes and circles
// in world space (transform position and scale), filtered by layer mask. No simulation runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>World-space bounding box.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        /// <summary>The nearest distance from p to the shape (0 inside).</summary>
        internal virtual float Distance(Vector2 p)
        {
            Bounds b = bounds;
            float dx = Math.Max(Math.Max(b.min.x - p.x, 0f), p.x - b.max.x);
            float dy = Math.Max(Math.Max(b.min.y - p.y, 0f), p.y - b.max.y);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Distance along the ray (origin, unit dir) where it enters the shape, or -1.</summary>
        internal virtual float Cast(Vector2 origin, Vector2 dir, out Vector2 normal)
        {
            Bounds b = bounds;
            float tmin = 0f, tmax = float.PositiveInfinity;
            normal = Vector2.zero;
            for (int i = 0; i < 2; i++)
            {
                float o = origin[i], d = dir[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = Vector2.zero;
                    normal[i] = sign;
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax)
                {
                    return -1f;
                }
            }
            return tmin;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector2 h = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(offset), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-h.x, h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, h.y)));
                return b;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        private float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius() * 2f; return new Bounds(transform.TransformPoint(offset), new Vector3(r, r, 0f)); }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            return Distance(point) <= 0f;
        }

        internal override float Distance(Vector2 p)
        {
            return Math.Max(0f, Vector2.Distance(p, transform.TransformPoint(offset)) - WorldRadius());
        }

        internal override float Cast(Vector2 origin, Vector2 dir, out Vector2 normal)
        {
            Vector2 c = transform.TransformPoint(offset);
            float r = WorldRadius();
            Vector2 m = origin - c;
            float b = Vector2.Dot(m, dir), cc = m.sqrMagnitude - r * r;
            normal = Vector2.zero;
            if (cc > 0f && b > 0f)
            {
                return -1f;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return -1f;
            }
            float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            normal = (origin + dir * t - c).normalized;
            return t;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        private static List<Collider2D> Colliders(int layerMask, float minDepth, float maxDepth)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float z = c.transform.position.z;
                if (z >= minDepth && z <= maxDepth)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // ---- points, circles, areas ----
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Colliders(layerMask, minDepth, maxDepth).FindAll(c => c.OverlapPoint(point)).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Colliders(layerMask, minDepth, maxDepth).FindAll(c => c.Distance(point) <= radius).ToArray();
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Collider2D[] all = OverlapAreaAll(pointA, pointB, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            Vector2 centre = (min + max) * 0.5f, half = (max - min) * 0.5f;
            return Colliders(layerMask, minDepth, maxDepth).FindAll(c =>
            {
                if (c is CircleCollider2D)
                {
                    Vector2 p = Vector2.Max(min, Vector2.Min(max, (Vector2)c.bounds.center));
                    return c.Distance(p) <= 0f;
                }
                Bounds b = c.bounds;
                return Math.Abs(b.center.x - centre.x) <= b.extents.x + half.x && Math.Abs(b.center.y - centre.y) <= b.extents.y + half.y;
            }).ToArray();
        }

        // ---- rays ----
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask, minDepth, maxDepth))
            {
                float t = c.Cast(origin, dir, out Vector2 normal);
                if (t >= 0f && t <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, normal = normal, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>Where a 3D ray meets each collider's plane (z of its transform), the colliders it hits there, nearest first.</summary>
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                float z = c.transform.position.z;
                if (Math.Abs(ray.direction.z) < 1e-9f)
                {
                    continue;
                }
                float t = (z - ray.origin.z) / ray.direction.z;
                if (t < 0f || t > distance)
                {
                    continue;
                }
                Vector3 p = ray.GetPoint(t);
                if (c.OverlapPoint(p))
                {
                    hits.Add(new RaycastHit2D { collider = c, point = p, normal = -(Vector2)ray.direction, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = GetRayIntersectionAll(ray, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }
    }

    /// <summary>3D collider base, present so the game's type tests compile; nothing creates one.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
}
