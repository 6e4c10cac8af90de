// Stand-in for UnityEngine.Physics: gravity, raycasts against box and sphere colliders, and the fixed step
// that moves rigidbodies and raises trigger and collision messages for overlapping colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2); // all but Ignore Raycast

        /// <summary>
        /// This is internal here, so scripts cannot set it, unlike Unity's public Physics.gravity
        /// property.
        /// </summary>
        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        // Nearest hit of the enabled colliders of active objects on the mask's layers.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit h = new RaycastHit();
                if (!c.RayHit(ray, ref h) || h.m_Distance > maxDistance) continue;
                if (!found || h.m_Distance < hitInfo.m_Distance) { hitInfo = h; found = true; }
            }
            return found;
        }

        // ---- the fixed step ----

        class Pair
        {
            public Collider a, b;
            public bool trigger;
            public Vector3 normal, point; // normal from b into a
            public float depth;
            public Vector3 relative; // b's velocity minus a's at the impact, before the contact is resolved
        }

        static Dictionary<(int, int), Pair> contacts = new Dictionary<(int, int), Pair>();

        internal static void ResetState()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            contacts = new Dictionary<(int, int), Pair>();
        }

        internal static void Forget(Collider c)
        {
            var gone = new List<(int, int)>();
            foreach (var kv in contacts) if (ReferenceEquals(kv.Value.a, c) || ReferenceEquals(kv.Value.b, c)) gone.Add(kv.Key);
            foreach (var k in gone) contacts.Remove(k);
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Object o in Engine.FindObjects(typeof(Collider)))
                if (o is Collider c && Live(c)) list.Add(c);
            return list;
        }

        internal static void Step(float dt)
        {
            foreach (Object o in Engine.FindObjects(typeof(Rigidbody)))
            {
                Rigidbody r = (Rigidbody)o;
                if (r != null && r.gameObject.activeInHierarchy) r.Integrate(dt);
            }

            List<Collider> cols = LiveColliders();
            var now = new Dictionary<(int, int), Pair>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // As in Unity, a pair needs a rigidbody (for triggers, a character controller will do).
                    if (ra == null && rb == null && !(trigger && (a is CharacterController || b is CharacterController))) continue;
                    Pair p = new Pair { a = a, b = b, trigger = trigger };
                    if (!Touch(a, b, out p.normal, out p.point, out p.depth)) continue;
                    p.relative = (rb != null ? rb.velocity : Vector3.zero) - (ra != null ? ra.velocity : Vector3.zero);
                    if (!trigger && p.depth > 0f)
                    {
                        if (ra != null && rb != null) { ra.PushOut(p.normal, p.depth * 0.5f); rb.PushOut(-p.normal, p.depth * 0.5f); }
                        else if (ra != null) ra.PushOut(p.normal, p.depth);
                        else rb.PushOut(-p.normal, p.depth);
                    }
                    now[Key(a, b)] = p;
                }
            }

            var before = contacts;
            contacts = now;
            foreach (var kv in now)
                Send(kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key) && Live(kv.Value.a) && Live(kv.Value.b)) Send(kv.Value, "Exit");
        }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static void Send(Pair p, string phase)
        {
            if (p.trigger)
            {
                SendTo(p.a, "OnTrigger" + phase, p.b);
                SendTo(p.b, "OnTrigger" + phase, p.a);
            }
            else
            {
                SendTo(p.a, "OnCollision" + phase, Describe(p.a, p.b, p.normal, p.point, p.relative, phase == "Exit"));
                SendTo(p.b, "OnCollision" + phase, Describe(p.b, p.a, -p.normal, p.point, -p.relative, phase == "Exit"));
            }
        }

        // As in Unity, an exit carries no contact.
        static Collision Describe(Collider self, Collider other, Vector3 normal, Vector3 point, Vector3 relative, bool exit)
        {
            // Each collision carries one contact point here, whereas Unity may report several.
            return new Collision
            {
                m_Collider = other,
                m_RelativeVelocity = relative,
                m_Contacts = exit ? new ContactPoint[0] : new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_ThisCollider = self, m_OtherCollider = other } }
            };
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void SendTo(Collider c, string message, object arg)
        {
            if (c == null) return;
            GameObject go = c.gameObject;
            Rigidbody r = c.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (r != null && r.gameObject != go) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // Overlap (within the contact offset) of two shapes: normal from b into a, contact point, penetration depth.
        static bool Touch(Collider a, Collider b, out Vector3 normal, out Vector3 point, out float depth)
        {
            const float tol = Collider.contactOffset;
            if (a.IsSphere && b.IsSphere)
            {
                Vector3 d = a.WorldCenter - b.WorldCenter;
                float dist = d.magnitude, ra = a.WorldRadius, rb = b.WorldRadius;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                point = b.WorldCenter + normal * rb;
                depth = ra + rb - dist;
                return depth > -tol;
            }
            if (a.IsSphere || b.IsSphere)
            {
                Collider s = a.IsSphere ? a : b, box = a.IsSphere ? b : a;
                bool hit = SphereBox(s.WorldCenter, s.WorldRadius, box, out normal, out point, out depth, tol);
                if (!a.IsSphere) normal = -normal;
                return hit;
            }
            // When neither collider is a sphere, the two are compared by their axis-aligned bounds
            // alone, so box rotation is ignored here, whereas Unity tests the actual rotated
            // shapes.
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max), over = hi - lo;
            int axis = 0;
            for (int i = 1; i < 3; i++) if (over[i] < over[axis]) axis = i;
            depth = over[axis];
            normal = Vector3.zero;
            normal[axis] = ba.center[axis] >= bb.center[axis] ? 1f : -1f;
            point = (lo + hi) * 0.5f;
            return over.x > -tol && over.y > -tol && over.z > -tol;
        }

        // Sphere against an oriented box: normal from the box into the sphere.
        static bool SphereBox(Vector3 center, float radius, Collider box, out Vector3 normal, out Vector3 point, out float depth, float tol)
        {
            Quaternion rot = box.BoxRotation;
            Vector3 c = box.WorldCenter, h = box.BoxHalfExtents;
            Vector3 local = Quaternion.Inverse(rot) * (center - c);
            Vector3 closest = Vector3.Max(-h, Vector3.Min(h, local));
            Vector3 d = local - closest;
            Vector3 n;
            if (d.sqrMagnitude < 1e-12f)
            {
                int axis = 0;
                for (int i = 1; i < 3; i++) if (h[i] - Mathf.Abs(local[i]) < h[axis] - Mathf.Abs(local[axis])) axis = i;
                n = Vector3.zero;
                n[axis] = local[axis] >= 0f ? 1f : -1f;
                closest[axis] = h[axis] * n[axis];
                depth = radius + (h[axis] - Mathf.Abs(local[axis]));
            }
            else
            {
                float dist = d.magnitude;
                n = d / dist;
                depth = radius - dist;
            }
            normal = rot * n;
            point = c + rot * closest;
            return depth > -tol;
        }
    }
}
