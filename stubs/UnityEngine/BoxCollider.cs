// Stand-in for UnityEngine.BoxCollider: a box (center, size in local space) on the transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal override Quaternion BoxRotation => transform.rotation;
        internal override Vector3 BoxHalfExtents
        {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }

        /// <summary>
        /// This is internal here, while Unity's Collider.bounds is public to scripts.
        /// </summary>
        internal override Bounds bounds
        {
            get
            {
                Vector3 h = BoxHalfExtents, c = WorldCenter;
                Quaternion r = BoxRotation;
                Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
                Vector3 ext = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(c, ext * 2f);
            }
        }
    }
}
