// Stand-in for UnityEngine.Collision: what a collision message tells about the other body and the contact.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts;

        public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null) return body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
        public Vector3 relativeVelocity => m_RelativeVelocity;
        /// <summary>
        /// Returns the same stored array on every read, where Unity allocates a new array each
        /// time.
        /// </summary>
        public ContactPoint[] contacts => m_Contacts;
    }
}
