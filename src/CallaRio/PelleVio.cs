using System;
using UnityEngine;

namespace CallaRio
{
    /// <summary>
    /// Math helpers: decimal rounding and closest points on collider surfaces.
    /// </summary>
    public static class PelleVio
    {
        public static float Round(float value, int digits)
        {
            return (float)Math.Round(value, digits);
        }

        /// <summary>
        /// World point on the box's surface closest to point; a point inside goes to the nearest face.
        /// </summary>
        public static Vector3 ClosestPointOnSurface(BoxCollider collider, Vector3 point)
        {
            Vector3 local = collider.transform.InverseTransformPoint(point) - collider.center;
            Vector3 half = collider.size * 0.5f;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            if (clamped == local)
            {
                Vector3 gap = half - new Vector3(Mathf.Abs(local.x), Mathf.Abs(local.y), Mathf.Abs(local.z));
                if (gap.x <= gap.y && gap.x <= gap.z)
                    clamped.x = local.x < 0f ? -half.x : half.x;
                else if (gap.y <= gap.z)
                    clamped.y = local.y < 0f ? -half.y : half.y;
                else
                    clamped.z = local.z < 0f ? -half.z : half.z;
            }
            return collider.transform.TransformPoint(clamped + collider.center);
        }

        /// <summary>
        /// World point on the sphere's surface (radius grown by extraTolerance) toward point; with
        /// useScale the radius follows the largest axis of the object's scale, as Unity's sphere does.
        /// </summary>
        public static Vector3 ClosestPointOnSurface(SphereCollider collider, Vector3 point, float extraTolerance, bool useScale)
        {
            Vector3 center = collider.transform.TransformPoint(collider.center);
            Vector3 scale = collider.transform.lossyScale;
            float radius = collider.radius * (useScale ? Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z))) : 1f);
            return center + (point - center).normalized * (radius + extraTolerance);
        }
    }
}
