// Stand-in for UnityEngine's physics queries: sphere and world-aligned box colliders, OverlapSphere and
// Raycast over the enabled colliders of active objects. Nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        // The distance along a unit ray to the surface, or -1 where the ray misses or starts inside.
        internal abstract float Hit(Vector3 origin, Vector3 direction);
        internal abstract bool Touches(Vector3 center, float radius);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 World => transform.position + transform.rotation * center;

        internal override bool Touches(Vector3 c, float r) => (c - World).magnitude <= r + radius;

        internal override float Hit(Vector3 origin, Vector3 direction)
        {
            Vector3 m = origin - World;
            float b = Vector3.Dot(m, direction), c = Vector3.Dot(m, m) - radius * radius, disc = b * b - c;
            return c <= 0 || b > 0 || disc < 0 ? -1 : -b - MathF.Sqrt(disc);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        float[] Min => Axes(transform.position + center - size / 2);
        float[] Max => Axes(transform.position + center + size / 2);
        static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };

        internal override bool Touches(Vector3 c, float r)
        {
            float[] p = Axes(c), min = Min, max = Max;
            float d = 0;
            for (int i = 0; i < 3; i++)
            {
                float gap = MathF.Max(MathF.Max(min[i] - p[i], p[i] - max[i]), 0);
                d += gap * gap;
            }
            return d <= r * r;
        }

        internal override float Hit(Vector3 origin, Vector3 direction)
        {
            float[] o = Axes(origin), d = Axes(direction), min = Min, max = Max;
            float near = 0, far = float.MaxValue;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] >= min[i] && o[i] <= max[i];
                if (MathF.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            return inside || near > far ? -1 : near;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public static class Physics
    {
        /// <summary>
        /// Colliders on every layer are searched, unlike Unity, whose default mask for Raycast and
        /// OverlapSphere leaves out the Ignore Raycast layer.
        /// </summary>
        static IEnumerable<Collider> All() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => All().Where(c => c.Touches(position, radius)).ToArray();

        // The nearest collider along the ray, passing over any that holds the origin, as Unity does.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in All())
            {
                float t = c.Hit(origin, d);
                if (t >= 0 && t <= maxDistance && (hitInfo.collider is null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = c };
            }
            return hitInfo.collider is not null;
        }
    }
}
