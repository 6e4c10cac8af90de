// Stand-in for UnityEngine.NavMeshAgent: with no navigation mesh every path is the straight line, so the velocity it
// wants points (on the horizontal) at the destination, at its speed, and is zero inside stoppingDistance or once
// stopped. It does not move the object: the scripts move the body themselves.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float stoppingDistance;
        internal float speed = 3.5f; // Unity's default
        Vector3 m_Destination;
        bool m_HasPath, m_Stopped;

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath || m_Stopped || !isActiveAndEnabled) return Vector3.zero;
                Vector3 d = m_Destination - transform.position;
                d.y = 0f;
                if (d.magnitude <= stoppingDistance || d.sqrMagnitude < 1e-8f) return Vector3.zero;
                return d.normalized * speed;
            }
        }

        // As Unity's: the agent stays stopped (a new destination does not resume it).
        public void Stop(bool stopUpdates) { m_Stopped = true; }
    }
}
