// Stand-in for the Unity engine's 2D physics (rigidbodies, box and circle colliders, trigger messages),
// written for this project from how its scripts call it; not Unity's code. No collision response:
// a body moves by its velocity, and overlapping colliders raise trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }
        internal bool Active => !destroyed && enabled && gameObject.Live;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    // The scripts only declare fields of these two types.
    public struct Ray2D { }
    public struct RaycastHit2D { }

    public static class Physics2D
    {
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
        }

        // Overlapping pairs from the last step, in the order they began.
        static List<(Collider2D a, Collider2D b)> touching = new List<(Collider2D, Collider2D)>();

        /// <summary>One fixed step: bodies move by their velocity, then trigger messages go out.</summary>
        internal static void Step(float dt)
        {
            // Gravity is not applied here; a Unity Rigidbody2D also falls under gravity scaled by
            // its gravityScale.
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>().ToList())
                if (!body.destroyed && body.gameObject.Live)
                {
                    Vector2 v = body.velocity;
                    Transform t = body.transform;
                    Vector3 p = t.position;
                    t.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
                }

            List<Collider2D> colliders = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
            var now = new List<(Collider2D a, Collider2D b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // A pair with a trigger raises messages here even when neither object has a
                    // Rigidbody2D; in Unity, trigger messages need a Rigidbody2D on at least one
                    // side.
                    if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.gameObject, b.gameObject) && Overlap(a, b))
                        now.Add((a, b));
                }

            var before = new HashSet<(Collider2D, Collider2D)>(touching, new PairComparer());
            var current = new HashSet<(Collider2D, Collider2D)>(now, new PairComparer());
            var messages = new List<(string message, Collider2D a, Collider2D b)>();
            foreach (var pair in touching)
                if (!current.Contains(pair)) messages.Add(("OnTriggerExit2D", pair.a, pair.b));
            foreach (var pair in now)
                messages.Add((before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.a, pair.b));
            // Pairs that still touch keep their order; new ones follow.
            touching = touching.Where(current.Contains).Concat(now.Where(p => !before.Contains(p))).ToList();

            foreach (var (message, a, b) in messages)
            {
                if (message != "OnTriggerExit2D" && !(a.Active && b.Active)) continue;
                Deliver(a, message, b);
                Deliver(b, message, a);
            }
        }

        /// <summary>An object being destroyed leaves its overlaps at once, so the Exit messages see its parts still there.</summary>
        internal static void Leave(GameObject go)
        {
            var left = touching.Where(p => ReferenceEquals(p.a.gameObject, go) || ReferenceEquals(p.b.gameObject, go)).ToList();
            if (left.Count == 0) return;
            var gone = new HashSet<(Collider2D, Collider2D)>(left, new PairComparer());
            touching = touching.Where(p => !gone.Contains(p)).ToList();
            foreach (var (a, b) in left)
            {
                Deliver(a, "OnTriggerExit2D", b);
                Deliver(b, "OnTriggerExit2D", a);
            }
        }

        // Every script on the collider's object that declares the message gets it, enabled or not.
        static void Deliver(Collider2D to, string message, Collider2D other)
        {
            if (to.gameObject.destroyed) return;
            foreach (Component c in to.gameObject.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awakeDone) Engine.Send(mb, message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.WorldCenter - cb.WorldCenter;
                float r = Radius(ca) + Radius(cb);
                return d.x * d.x + d.y * d.y < r * r;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                Vector2 d = ba.WorldCenter - bb.WorldCenter, ha = HalfSize(ba), hb = HalfSize(bb);
                return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
            }
            if (a is BoxCollider2D box && b is CircleCollider2D circle) return BoxCircle(box, circle);
            if (a is CircleCollider2D circle2 && b is BoxCollider2D box2) return BoxCircle(box2, circle2);
            return false;
        }

        static bool BoxCircle(BoxCollider2D box, CircleCollider2D circle)
        {
            Vector2 c = box.WorldCenter, h = HalfSize(box), p = circle.WorldCenter;
            float dx = p.x - Math.Clamp(p.x, c.x - h.x, c.x + h.x);
            float dy = p.y - Math.Clamp(p.y, c.y - h.y, c.y + h.y);
            float r = Radius(circle);
            return dx * dx + dy * dy < r * r;
        }

        static Vector2 HalfSize(BoxCollider2D box)
        {
            Vector3 s = box.transform.lossyScale;
            return new Vector2(Math.Abs(box.size.x * s.x) / 2, Math.Abs(box.size.y * s.y) / 2);
        }

        static float Radius(CircleCollider2D circle)
        {
            Vector3 s = circle.transform.lossyScale;
            return circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }
}
