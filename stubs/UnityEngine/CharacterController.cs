// Stand-in for UnityEngine.CharacterController: a capsule moved by Move, its feet standing on a ground plane at y = 0.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, CollidedBelow = 4 }

    public class CharacterController : Collider
    {
        // Unity's default capsule, standing on the object's origin (the prefabs' own sizes are art that is absent).
        const float height = 2f, radius = 0.5f;
        Vector3 m_Velocity;

        public Vector3 velocity => m_Velocity;

        internal override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)), h = Mathf.Max(height * Mathf.Abs(s.y), 2f * r);
                return new Bounds(transform.position + Vector3.up * (h * 0.5f), new Vector3(2f * r, h, 2f * r));
            }
        }

        // Moves by motion; the object's origin (its feet) stops on the ground (y = 0).
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position, end = start + motion;
            CollisionFlags flags = CollisionFlags.None;
            if (end.y <= 0f)
            {
                end.y = 0f;
                flags = CollisionFlags.CollidedBelow;
            }
            transform.position = end;
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? (end - start) / dt : Vector3.zero;
            return flags;
        }
    }
}
