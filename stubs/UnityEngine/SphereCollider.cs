// Stand-in for UnityEngine.SphereCollider: a sphere (center, radius in local space) on the transform.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool IsSphere => true;
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }

        internal override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));
    }
}
