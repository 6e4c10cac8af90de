// Stand-in for UnityEngine.Collider: the shape base of box and sphere colliders (enabled, isTrigger, material, bounds).
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        internal const float contactOffset = 0.01f;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                // A switched-off collider leaves its contacts silently; switched on again it gets fresh Enter messages.
                if (!value) Physics.Forget(this);
            }
        }

        internal Rigidbody attachedRigidbody => gameObject == null ? null : GetComponentInParent<Rigidbody>();

        // World axis-aligned bounds.
        internal virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // The world shape as a box (oriented) or a sphere.
        internal virtual bool IsSphere => false;
        internal virtual Vector3 WorldCenter => bounds.center;
        internal virtual float WorldRadius => 0f;
        internal virtual Quaternion BoxRotation => Quaternion.identity;
        internal virtual Vector3 BoxHalfExtents => bounds.extents;

        // Ray against the shape; a ray starting inside does not hit it, as in Unity.
        internal bool RayHit(Ray ray, ref RaycastHit hit)
        {
            if (IsSphere)
            {
                Vector3 c = WorldCenter;
                float r = WorldRadius;
                Vector3 oc = ray.origin - c;
                float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
                if (cc <= 0f) return false;
                float disc = b * b - cc;
                if (disc < 0f) return false;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0f) return false;
                hit.m_Point = ray.GetPoint(t);
                hit.m_Normal = (hit.m_Point - c).normalized;
                hit.m_Distance = t;
            }
            else
            {
                Quaternion inv = Quaternion.Inverse(BoxRotation);
                Vector3 half = BoxHalfExtents;
                Ray local = new Ray(inv * (ray.origin - WorldCenter), inv * ray.direction);
                Bounds box = new Bounds(Vector3.zero, half * 2f);
                if (box.Contains(local.origin) || !box.IntersectRay(local, out float t)) return false;
                Vector3 p = local.GetPoint(t);
                Vector3 n = Vector3.zero;
                float best = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float d = Mathf.Abs(Mathf.Abs(p[i]) - half[i]);
                    if (d < best) { best = d; n = Vector3.zero; n[i] = Mathf.Sign(p[i]); }
                }
                hit.m_Point = ray.GetPoint(t);
                hit.m_Normal = BoxRotation * n;
                hit.m_Distance = t;
            }
            hit.m_Collider = this;
            return true;
        }
    }
}
