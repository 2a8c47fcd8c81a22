// Stand-in for UnityEngine (physics query results).
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        // As Unity: the rigidbody's transform when the collider belongs to one, else the collider's.
        public Transform transform
        {
            get
            {
                Rigidbody r = rigidbody;
                return r != null ? r.transform : m_Collider != null ? m_Collider.transform : null;
            }
        }
    }
}
