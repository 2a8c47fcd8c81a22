// Stand-in for UnityEngine (physics components: Rigidbody and colliders keep their values and bounds; Physics moves the bodies).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity, m_AngularVelocity;
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        bool sleeping;

        // A force changes the velocity as one physics step would; the body is never moved by it.
        static Vector3 Change(Vector3 force, ForceMode mode, float mass)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse: return force / m;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                default: return force * (Time.fixedDeltaTime / m);
            }
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { m_Velocity += Change(force, mode, mass); sleeping = false; } }
        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }
        /// <summary>
        /// Torque is divided by the mass here; Unity uses the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) { m_AngularVelocity += Change(torque, mode, mass); sleeping = false; } }
        public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }
        /// <summary>
        /// The position is ignored, so no torque results; Unity also spins the body when the point
        /// is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 center = worldCenterOfMass;
            Vector3 origin = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 d = center - origin;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = dist > 1e-6f ? d / dist : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }
        /// <summary>
        /// Always false here, since only this class can set the flag and it only clears it; Unity
        /// lets resting bodies sleep.
        /// </summary>
        public bool IsSleeping() { return sleeping; }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }
        // The world-space box around the collider, from its shape and the transform.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return Renderer.WorldBounds(transform, center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                float r = Math.Abs(radius) * MaxAbs(transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // 0 = X, 1 = Y, 2 = Z.
        public int direction { get; set; } = 1;
        public override Bounds bounds { get { return CapsuleBounds(transform, center, radius, height, direction); } }

        internal static Bounds CapsuleBounds(Transform t, Vector3 center, float radius, float height, int direction)
        {
            Vector3 s = t.lossyScale;
            float axisScale = direction == 0 ? Math.Abs(s.x) : direction == 2 ? Math.Abs(s.z) : Math.Abs(s.y);
            float radScale = direction == 0 ? Math.Max(Math.Abs(s.y), Math.Abs(s.z)) : direction == 2 ? Math.Max(Math.Abs(s.x), Math.Abs(s.y)) : Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float r = Math.Abs(radius) * radScale;
            float half = Math.Max(Math.Abs(height) * axisScale * 0.5f - r, 0f);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 c = t.TransformPoint(center);
            Vector3 a = t.rotation * axis * half;
            Vector3 e = new Vector3(Math.Abs(a.x) + r, Math.Abs(a.y) + r, Math.Abs(a.z) + r);
            return new Bounds(c, e * 2f);
        }
    }

    // Moves by what it is told, without collisions. It stands on a flat floor at the height it was last placed at
    // (by the scene or a script setting its position): downward motion stops there, and then it is grounded.
    public class CharacterController : Collider
    {
        float floorY;
        bool placed;
        float lastY;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public override Bounds bounds { get { return CapsuleCollider.CapsuleBounds(transform, center, radius, height, 1); } }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Vector3 p = transform.position;
            if (!placed || Math.Abs(p.y - lastY) > 1e-4f) { floorY = p.y; placed = true; }
            Vector3 target = p + motion;
            collisionFlags = CollisionFlags.None;
            if (target.y <= floorY) { target.y = floorY; collisionFlags = CollisionFlags.Below; }
            isGrounded = collisionFlags == CollisionFlags.Below;
            transform.position = target;
            lastY = target.y;
            velocity = Time.deltaTime > 0f ? (target - p) / Time.deltaTime : Vector3.zero;
            return collisionFlags;
        }
    }
}
