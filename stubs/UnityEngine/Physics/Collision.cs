// Stand-in for UnityEngine (collision reports sent with OnCollisionEnter).
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        public Vector3 point { get { return m_Point; } }
    }

    // Seen from the receiver: collider is the other one.
    public class Collision
    {
        internal Collider m_Collider;
        internal ContactPoint[] m_Contacts;
        public Collider collider { get { return m_Collider; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
