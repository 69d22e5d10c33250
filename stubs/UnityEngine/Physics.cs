// Stand-in of the Unity engine: physics as axis-aligned boxes (gravity, push-out, contacts, triggers, ray casts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { Interpolate = 1 }
    public enum CollisionDetectionMode { ContinuousDynamic = 2 }
    [Flags] public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// The box ignores the transform's rotation and stays axis-aligned, unlike Unity's box
        /// colliders, which turn with their object.
        /// </summary>
        internal void World(out Vector3 lo, out Vector3 hi)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            lo = c - h;
            hi = c + h;
        }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 n) { normal = n; }
        public Vector3 normal { get; }
    }

    public class Collision
    {
        internal Collision(GameObject other, Vector3 n) { gameObject = other; contacts = new[] { new ContactPoint(n) }; }
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Transform t) { transform = t; }
        public Transform transform { get; }
    }

    public static class Physics
    {
        const float Eps = 1e-4f;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            contacts.Clear();
            triggers.Clear();
        }

        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Axis(int i, float f) { return new Vector3(i == 0 ? f : 0f, i == 1 ? f : 0f, i == 2 ? f : 0f); }
        static Vector3 With(Vector3 v, int i, float f) { return v + Axis(i, f - Get(v, i)); }

        // Overlap of the two boxes along axis i (negative = gap).
        static float Over(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, int i)
        {
            return Math.Min(Get(a1, i), Get(b1, i)) - Math.Max(Get(a0, i), Get(b0, i));
        }

        static float MinOver(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
        {
            return Math.Min(Over(a0, a1, b0, b1, 0), Math.Min(Over(a0, a1, b0, b1, 1), Over(a0, a1, b0, b1, 2)));
        }

        // Push-out: entry axis (not overlapping at the old position, entered last), else least overlap.
        static void Resolve(Rigidbody rb, BoxCollider c, BoxCollider o, Vector3 start, bool fz, ref Vector3 v, Dictionary<(Collider, Collider), Vector3> pushed)
        {
            c.World(out Vector3 a0, out Vector3 a1);
            o.World(out Vector3 b0, out Vector3 b1);
            if (MinOver(a0, a1, b0, b1) <= Eps) return;
            Vector3 back = start - rb.transform.position;
            int axis = -1;
            float best = float.MinValue, sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float d = Get(back, i), p0 = Get(a0, i) + d, p1 = Get(a1, i) + d;
                float above = p0 - Get(b1, i), below = Get(b0, i) - p1, gap = Math.Max(above, below);
                if (gap < -Eps) continue;
                float f = Math.Abs(d) > 0f ? gap / Math.Abs(d) : 0f;
                if (f > best) { best = f; axis = i; sign = above >= below ? 1f : -1f; }
            }
            if (axis < 0)
            {
                best = float.MaxValue;
                for (int i = 0; i < (fz ? 2 : 3); i++)
                {
                    float ov = Over(a0, a1, b0, b1, i);
                    if (ov < best) { best = ov; axis = i; sign = Get(a0, i) + Get(a1, i) >= Get(b0, i) + Get(b1, i) ? 1f : -1f; }
                }
            }
            float move = sign > 0f ? Get(b1, axis) - Get(a0, axis) : Get(b0, axis) - Get(a1, axis);
            rb.transform.position = rb.transform.position + Axis(axis, move);
            if (Get(v, axis) * sign < 0f) v = With(v, axis, 0f);
            pushed[(c, o)] = Axis(axis, sign);
        }

        /// <summary>
        /// Only box colliders take part, and interpolation, collision detection mode and
        /// FreezeRotation are never read; of the constraints, only FreezePositionZ has any effect.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = Engine.Live<Rigidbody>();
            List<BoxCollider> cols = Engine.Live<BoxCollider>();
            var owner = new Dictionary<Collider, Rigidbody>();
            foreach (BoxCollider c in cols)
            {
                Rigidbody rb = c.GetComponentInParent<Rigidbody>();
                if (rb != null && bodies.Contains(rb)) owner[c] = rb;
            }
            var pushed = new Dictionary<(Collider, Collider), Vector3>();
            foreach (Rigidbody rb in bodies)
            {
                bool fz = (rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                if (fz) v.z = 0f;
                Vector3 start = rb.transform.position;
                rb.transform.position = start + v * dt;
                foreach (BoxCollider c in cols)
                {
                    if (c.isTrigger || !owner.TryGetValue(c, out Rigidbody cr) || cr != rb) continue;
                    foreach (BoxCollider o in cols)
                        if (!o.isTrigger && !(owner.TryGetValue(o, out Rigidbody or) && or == rb))
                            Resolve(rb, c, o, start, fz, ref v, pushed);
                }
                rb.velocity = v;
            }

            var msgs = new List<(GameObject, string, object)>();
            var nowContacts = new HashSet<(Collider, Collider)>();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                BoxCollider c = cols[i];
                if (!owner.TryGetValue(c, out Rigidbody rb)) continue;
                c.World(out Vector3 a0, out Vector3 a1);
                for (int j = 0; j < cols.Count; j++)
                {
                    BoxCollider o = cols[j];
                    bool oBody = owner.TryGetValue(o, out Rigidbody orb);
                    if (oBody && orb == rb) continue;
                    o.World(out Vector3 b0, out Vector3 b1);
                    float ov = MinOver(a0, a1, b0, b1);
                    if (c.isTrigger || o.isTrigger)
                    {
                        if (ov <= 0f || oBody && j < i) continue;
                        nowTriggers.Add((c, o));
                        if (triggers.Contains((c, o))) continue;
                        msgs.Add((o.gameObject, "OnTriggerEnter", c));
                        msgs.Add((c.gameObject, "OnTriggerEnter", o));
                        if (rb.gameObject != c.gameObject) msgs.Add((rb.gameObject, "OnTriggerEnter", o));
                    }
                    else
                    {
                        if (ov < -Eps) continue;
                        nowContacts.Add((c, o));
                        if (contacts.Contains((c, o))) continue;
                        if (!pushed.TryGetValue((c, o), out Vector3 n))
                        {
                            int axis = 0;
                            for (int k = 1; k < 3; k++) if (Over(a0, a1, b0, b1, k) < Over(a0, a1, b0, b1, axis)) axis = k;
                            n = Axis(axis, Get(a0, axis) + Get(a1, axis) >= Get(b0, axis) + Get(b1, axis) ? 1f : -1f);
                        }
                        // OnCollisionEnter goes only to the object of the moving body. A collider
                        // with no Rigidbody gets nothing, while Unity sends the message to both
                        // sides.
                        msgs.Add((rb.gameObject, "OnCollisionEnter", new Collision(o.gameObject, n)));
                    }
                }
            }
            // Only enter messages are sent. Unity also sends OnCollisionStay, OnCollisionExit,
            // OnTriggerStay and OnTriggerExit.
            contacts = nowContacts;
            triggers = nowTriggers;
            foreach ((GameObject go, string m, object arg) in msgs)
                go.SendMessageInternal(m, arg);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (BoxCollider c in Engine.Live<BoxCollider>())
            {
                c.World(out Vector3 lo, out Vector3 hi);
                float tn = float.MinValue, tf = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float o = Get(ray.origin, i), d = Get(ray.direction, i), l = Get(lo, i), h = Get(hi, i);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < l || o > h) tn = float.MaxValue;
                        continue;
                    }
                    float t1 = (l - o) / d, t2 = (h - o) / d;
                    tn = Math.Max(tn, Math.Min(t1, t2));
                    tf = Math.Min(tf, Math.Max(t1, t2));
                }
                if (tn <= tf && tn >= 0f) hits.Add(new RaycastHit(c.transform));
            }
            return hits.ToArray();
        }
    }
}
