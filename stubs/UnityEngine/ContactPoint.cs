// Stand-in for UnityEngine.ContactPoint: one contact of a collision (normal points from the other collider into this one).
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;
        internal Collider m_ThisCollider, m_OtherCollider;

        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public Collider thisCollider => m_ThisCollider;
        public Collider otherCollider => m_OtherCollider;
    }
}
