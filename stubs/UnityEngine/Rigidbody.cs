// Stand-in for UnityEngine.Rigidbody: a body moved by the fixed physics step (gravity, forces, drag, constraints).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        // Forces added since the last fixed step, as an acceleration; a MovePosition waiting for it.
        Vector3 accel;
        Vector3? movePosition;
        Vector3? centerOfMassSet;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        // There is no spin in this step: freezing rotation only keeps the constraint bits, as Unity does.
        public bool freezeRotation
        {
            get { return (constraints & FreezeRotation) == FreezeRotation; }
            set { constraints = value ? constraints | FreezeRotation : constraints & ~FreezeRotation; }
        }

        const RigidbodyConstraints FreezeRotation =
            RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        // Local centre of mass: as set, else the centre of the body's colliders.
        public Vector3 centerOfMass
        {
            get
            {
                if (centerOfMassSet.HasValue) return centerOfMassSet.Value;
                Collider[] cols = GetComponentsInChildren<Collider>();
                if (cols.Length == 0) return Vector3.zero;
                Vector3 sum = Vector3.zero;
                foreach (Collider c in cols) sum += transform.InverseTransformPoint(c.bounds.center);
                return sum / cols.Length;
            }
            set { centerOfMassSet = value; }
        }

        public void AddForce(Vector3 force) { accel += force / mass; }

        public void MovePosition(Vector3 position) { movePosition = position; }

        // One fixed step of this body.
        internal void Integrate(float dt)
        {
            if (movePosition.HasValue) { transform.position = movePosition.Value; movePosition = null; }
            velocity += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Math.Max(0f, 1f - drag * dt);
            accel = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if (velocity.sqrMagnitude > 0f) transform.position += velocity * dt;
        }

        // Moves the body out of a surface and removes its velocity into it (normal points out of the surface).
        internal void PushOut(Vector3 normal, float depth)
        {
            Vector3 move = normal * depth;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) move.y = 0f;
            transform.position += move;
            float into = Vector3.Dot(velocity, normal);
            if (into < 0f) velocity -= normal * into;
        }
    }
}
