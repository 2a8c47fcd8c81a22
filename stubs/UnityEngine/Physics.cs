// Stand-in for UnityEngine (physics: bodies move by velocity and gravity, with no collision response; queries test
// collider bounds, triggers by overlap).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;

        internal static void Step() { List<Collider> live = LiveColliders(); MoveBodies(live); StepContacts(live); }

        // An awake, non-kinematic body moves by its velocity, which gravity pulls down; nothing but the game's own answer to
        // its contacts stops it. A body is found through its colliders: one with none touches nothing.
        static void MoveBodies(List<Collider> live)
        {
            var moved = new HashSet<Rigidbody>();
            foreach (Collider c in live)
            {
                Rigidbody r = c.attachedRigidbody;
                if (r == null || r.isKinematic || r.IsSleeping() || !moved.Add(r)) continue;
                if (r.useGravity) r.velocity += new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
                r.position += r.velocity * Time.deltaTime;
            }
        }

        // Every enabled collider on an active, live GameObject, in hierarchy order.
        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject root in EngineLoop.Roots())
                foreach (Collider c in root.GetComponentsInChildren<Collider>())
                    if (c.enabled && !c.destroyed) list.Add(c);
            return list;
        }

        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction q)
        {
            return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));
        }

        // The nearest collider box the ray enters within maxDistance; a ray starting inside a box does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            if (ray.direction.sqrMagnitude < 1e-12f) return false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                Bounds b = c.bounds;
                if (!b.IntersectRay(ray, out float d) || d <= 0f || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 p = ray.GetPoint(d);
                hitInfo = new RaycastHit { m_Collider = c, m_Distance = d, m_Point = p, m_Normal = FaceNormal(b, p) };
            }
            return hitInfo.m_Collider != null;
        }

        // Colliders whose boxes come within radius of the position.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Query(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        // The outward normal of the box face nearest to a point on its surface.
        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max;
            float[] gaps = { p.x - lo.x, hi.x - p.x, p.y - lo.y, hi.y - p.y, p.z - lo.z, hi.z - p.z };
            int i = Array.IndexOf(gaps, gaps.Min());
            Vector3[] normals = { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward };
            return normals[i];
        }
    }
}
