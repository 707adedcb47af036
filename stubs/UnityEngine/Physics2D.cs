// Stand-in for Unity's 2D physics: rigidbodies with gravity, velocity and forces, box and circle
// colliders (axis-aligned), trigger messages, and raycasts. A plain physics, not
// Box2D: enough for the game's scripts to run as they would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_IsKinematic;
        /// <summary>
        /// This value is only stored; Simulate moves positions and never rotates a body, whatever
        /// this flag says.
        /// </summary>
        [SerializeField] bool m_FreezeRotation;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool freezeRotation { get { return m_FreezeRotation; } set { m_FreezeRotation = value; } }

        /// <summary>
        /// There is no mass: Impulse adds the force straight to velocity and Force adds force times
        /// fixedDeltaTime, where Unity divides both by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_IsKinematic) return;
            m_Velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public Vector2 Center { get { return transform.TransformPoint(m_Offset); } }
        public abstract Bounds bounds { get; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Only scale is applied, so the box stays axis-aligned, where Unity's
                // BoxCollider2D turns with the transform's rotation.
                return new Bounds(Center, new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), 0));
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(Center, new Vector3(2 * r, 2 * r, 0)); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Map" };
        public int value;
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = distance;
            foreach (var c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float t = RayHit(c, origin, d);
                if (t >= 0 && t <= bestT)
                {
                    bestT = t;
                    // The normal is always the reverse of the ray direction, where Unity gives the
                    // normal of the surface that was hit.
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + d * t, normal = -d };
                }
            }
            return best;
        }


        static IEnumerable<Collider2D> Colliders()
        {
            return Engine.EngineComponents<Collider2D>().Where(c => c.isActiveAndEnabled).ToArray();
        }

        static float RayHit(Collider2D c, Vector2 o, Vector2 d)
        {
            if (c is CircleCollider2D cc)
            {
                Vector2 m = o - cc.Center;
                float r = cc.WorldRadius, b = Vector2.Dot(m, d), q = m.sqrMagnitude - r * r;
                if (q <= 0) return 0;
                float disc = b * b - q;
                if (b > 0 || disc < 0) return -1;
                return -b - (float)Math.Sqrt(disc);
            }
            Bounds bb = c.bounds;
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? bb.min.x : bb.min.y, hi = axis == 0 ? bb.max.x : bb.max.y;
                if (Math.Abs(da) < 1e-8f) { if (oa < lo || oa > hi) return -1; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        /// <summary>One physics step: gravity and velocities, then contacts and their messages.</summary>
        internal static void Simulate(float dt)
        {
            var bodies = Engine.EngineComponents<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).ToArray();
            foreach (var b in bodies)
            {
                Vector2 v = b.velocity;
                if (!b.isKinematic)
                {
                    v += gravity * b.gravityScale * dt;
                    b.velocity = v;
                }
                Transform t = b.transform;
                t.position = t.position + (Vector3)(v * dt);
            }

            var all = Colliders().ToArray();
            var moving = all.Where(c => c.attachedRigidbody != null).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in moving)
            {
                foreach (var b in all)
                {
                    if (a == b) continue;
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == rb) continue;
                    if (rb != null && now.Contains((b, a))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.isKinematic && (rb == null || rb.isKinematic)) continue;
                    if (!Overlap(a, b, out Vector2 push)) continue;
                    now.Add((a, b));
                    if (!trigger) Resolve(a, ra, b, rb, push);
                }
            }
            foreach (var pair in now)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                string msg = contacts.Contains(pair) ? "Stay2D" : "Enter2D";
                Send(pair.Item1, pair.Item2, trigger, msg);
            }
            foreach (var pair in contacts)
            {
                if (now.Contains(pair)) continue;
                bool alive = pair.Item1 && pair.Item2;
                if (alive) Send(pair.Item1, pair.Item2, pair.Item1.isTrigger || pair.Item2.isTrigger, "Exit2D");
            }
            contacts = now;
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string suffix)
        {
            if (!trigger) return;   // no script handles OnCollision*
            Deliver(a, b, "OnTrigger" + suffix);
            Deliver(b, a, "OnTrigger" + suffix);
        }

        /// <summary>
        /// Only active and enabled scripts are called here, where Unity also sends trigger messages
        /// to disabled MonoBehaviours.
        /// </summary>
        static void Deliver(Collider2D self, Collider2D other, string name)
        {
            if (!self) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Messages.Call(mb, name, new object[] { other });
        }

        static bool Overlap(Collider2D a, Collider2D b, out Vector2 push)
        {
            push = Vector2.zero;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.Center - cb.Center;
                float r = ca.WorldRadius + cb.WorldRadius, m = d.magnitude;
                if (m >= r) return false;
                push = (m > 1e-5f ? d / m : Vector2.up) * (r - m);
                return true;
            }
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                var circle = a as CircleCollider2D ?? (CircleCollider2D)b;
                var box = ReferenceEquals(circle, a) ? b : a;
                Bounds bb = box.bounds;
                Vector2 c = circle.Center;
                var closest = new Vector2(Mathf.Clamp(c.x, bb.min.x, bb.max.x), Mathf.Clamp(c.y, bb.min.y, bb.max.y));
                Vector2 d = c - closest;
                float m = d.magnitude, r = circle.WorldRadius;
                if (m >= r) return false;
                Vector2 n = m > 1e-5f ? d / m : (c.y >= bb.center.y ? Vector2.up : -Vector2.up);
                push = n * (r - m) * (ReferenceEquals(circle, a) ? 1 : -1);
                return true;
            }
            Bounds ba = a.bounds, bbx = b.bounds;
            float ox = Math.Min(ba.max.x, bbx.max.x) - Math.Max(ba.min.x, bbx.min.x);
            float oy = Math.Min(ba.max.y, bbx.max.y) - Math.Max(ba.min.y, bbx.min.y);
            if (ox <= 0 || oy <= 0) return false;
            if (ox < oy) push = new Vector2(ba.center.x < bbx.center.x ? -ox : ox, 0);
            else push = new Vector2(0, ba.center.y < bbx.center.y ? -oy : oy);
            return true;
        }

        /// <summary>
        /// Overlapping dynamic bodies are pushed apart, half each, and lose the velocity pointing
        /// into each other, with no mass, bounce or friction as Unity's solver would apply.
        /// </summary>
        static void Resolve(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb, Vector2 push)
        {
            bool aDyn = ra != null && !ra.isKinematic, bDyn = rb != null && !rb.isKinematic;
            float share = aDyn && bDyn ? 0.5f : 1f;
            Vector2 n = push.normalized;
            if (aDyn)
            {
                ra.transform.position = ra.transform.position + (Vector3)(push * share);
                float vn = Vector2.Dot(ra.velocity, n);
                if (vn < 0) ra.velocity = ra.velocity - n * vn;
            }
            if (bDyn)
            {
                rb.transform.position = rb.transform.position - (Vector3)(push * share);
                float vn = Vector2.Dot(rb.velocity, -n);
                if (vn < 0) rb.velocity = rb.velocity + n * vn;
            }
        }
    }
}
