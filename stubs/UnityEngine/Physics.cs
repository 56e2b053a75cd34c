// Stand-in for the engine: colliders as world boxes, ray and box queries, bodies that only hold values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get => on; set => on = value; }
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Size => Vector3.one;

        // Rotation is ignored: position and lossy scale only.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, z = Vector3.Scale(s, Size);
                return new Bounds(transform.position + Vector3.Scale(s, Center), new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    /// <summary>
    /// In this stub a mesh collider is a unit box at its transform, whatever its mesh or convex
    /// flag; Unity tests the mesh itself.
    /// </summary>
    public class MeshCollider : Collider { public bool convex; }

    public class Rigidbody : Component
    {
        public float drag, angularDrag = 0.05f;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public class Rigidbody2D : Component { }

    public class SpringJoint2D : Behaviour { public Rigidbody2D connectedBody; }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;

        static IEnumerable<Collider> All(int mask) =>
            Engine.Live().Where(g => (mask & (1 << g.layer)) != 0).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in All(layerMask))
                if (Hit(ray, c.bounds, out float t) && t <= best) { best = t; hitInfo = new RaycastHit { point = ray.GetPoint(t), collider = c }; }
            return hitInfo.collider is object;
        }

        // Slab test; a ray starting inside a box does not hit it.
        static bool Hit(Ray r, Bounds b, out float t)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-9) { if (o < lo || o > hi) return false; continue; }
                float a = (lo - o) / d, c = (hi - o) / d;
                t0 = Math.Max(t0, Math.Min(a, c));
                t1 = Math.Min(t1, Math.Max(a, c));
            }
            t = t0;
            return t0 <= t1 && t0 >= 0;
        }

        /// <summary>
        /// The orientation is ignored and only each collider's axis-aligned bounds are tested,
        /// unlike Unity, which turns the box by orientation and tests the collider's true shape.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers) =>
            All(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                for (int i = 0; i < 3; i++) if (Math.Abs(center[i] - b.center[i]) > halfExtents[i] + b.extents[i]) return false;
                return true;
            }).ToArray();
    }
}
