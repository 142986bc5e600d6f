// Stand-in for Unity's 2D physics queries: they test the active, enabled 2D colliders' boxes in world
// space (transform position and scale), filtered by layer mask: circle and area overlaps, and a 3D ray
// meeting them. No simulation runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>World-space bounding box.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        /// <summary>The nearest distance from p to the box (0 inside).</summary>
        internal float Distance(Vector2 p)
        {
            Bounds b = bounds;
            float dx = Math.Max(Math.Max(b.min.x - p.x, 0f), p.x - b.max.x);
            float dy = Math.Max(Math.Max(b.min.y - p.y, 0f), p.y - b.max.y);
            return (float)Math.Sqrt(dx * dx + dy * dy);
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
                Bounds b = new Bounds(transform.position, Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector2(-h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(new Vector2(h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(new Vector2(-h.x, h.y)));
                b.Encapsulate(transform.TransformPoint(new Vector2(h.x, h.y)));
                return b;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        internal float m_Distance;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        private static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).FindAll(c => c.Distance(point) <= radius).ToArray();
        }

        /// <summary>The first collider whose box meets the rectangle between the two corners.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            Vector2 centre = (min + max) * 0.5f, half = (max - min) * 0.5f;
            return Colliders(layerMask).Find(c =>
            {
                Bounds b = c.bounds;
                return Math.Abs(b.center.x - centre.x) <= b.extents.x + half.x && Math.Abs(b.center.y - centre.y) <= b.extents.y + half.y;
            });
        }

        /// <summary>Where the 3D ray meets each collider's plane (z of its transform), the nearest collider it hits there.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D nearest = default;
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (Math.Abs(ray.direction.z) < 1e-9f)
                {
                    continue;
                }
                float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                if (t >= 0f && t <= distance && (nearest.collider == null || t < nearest.m_Distance) && c.OverlapPoint(ray.GetPoint(t)))
                {
                    nearest = new RaycastHit2D { collider = c, m_Distance = t };
                }
            }
            return nearest;
        }
    }

    /// <summary>3D collider base, present so the game's type tests compile; nothing creates one.</summary>
    public class Collider : Component
    {
    }
}
