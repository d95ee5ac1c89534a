// Stand-in for the engine (not the engine itself): 2D physics reduced to what src/ relies on, with
// boxes and circles that never rotate, gravity and landing on the ground, and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center => (Vector2)transform.position + offset;
        internal virtual Vector2 Half => new Vector2(0, 0);
        internal virtual bool Round => false;
        public Bounds bounds => new Bounds(Center);

        internal bool Meets(Vector2 point, float radius)
        {
            Vector2 to = point - Center;
            if (Round) return to.magnitude <= radius + Half.x;
            var nearest = new Vector2(Math.Clamp(to.x, -Half.x, Half.x), Math.Clamp(to.y, -Half.y, Half.y));
            return (to - nearest).magnitude <= radius;
        }

        internal bool Touches(Collider2D other)
        {
            if (other.Round) return Meets(other.Center, other.Half.x);
            if (Round) return other.Meets(Center, Half.x);
            return Math.Abs(Center.x - other.Center.x) <= Half.x + other.Half.x
                && Math.Abs(Center.y - other.Center.y) <= Half.y + other.Half.y;
        }

        // The body that the collider moves with: its own object's or a parent's.
        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
        internal override Vector2 Half => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius;
        internal override Vector2 Half => new Vector2(radius, radius);
        internal override bool Round => true;
    }

    // A box stands in for the polygon's points.
    public class PolygonCollider2D : BoxCollider2D { }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        internal Vector2 velocity;

        // Mass 1: an impulse is a change of velocity.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    /// <summary>
    /// Only Impulse is declared here; Unity's ForceMode2D also has Force (0). AddForce above
    /// ignores both the mode and the mass, so every call changes velocity at once.
    /// </summary>
    public enum ForceMode2D { Impulse = 1 }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        /// <summary>
        /// Carries only the other object, while Unity's Collision2D also gives the collider, the
        /// contact points and the relative velocity.
        /// </summary>
        internal Collision2D(GameObject other) => gameObject = other;
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The default mask of -1 takes every layer, while Unity's default leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Meets(point, radius)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        private static List<Collider2D> Live() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        internal static void Reset() => contacts.Clear();

        // One physics step: falling bodies move and land, then contact messages are sent.
        internal static void Step()
        {
            var live = Live();
            var bodyOf = live.ToDictionary(c => c, c => c.Body);
            foreach (var body in bodyOf.Values.Where(b => b != null && b.gravityScale > 0).Distinct().ToList())
            {
                body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                if (body.velocity.y > 0) continue;
                foreach (var own in live.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                {
                    foreach (var ground in live.Where(g => !g.isTrigger && bodyOf[g] == null && own.Touches(g)))
                    {
                        float lift = ground.Center.y + ground.Half.y - (own.Center.y - own.Half.y);
                        body.transform.position += new Vector3(0, lift, 0);
                        body.velocity.y = 0;
                    }
                }
            }

            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D bodyA = bodyOf[a], bodyB = bodyOf[b];
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || !a.Touches(b)) continue;
                    touching.Add((a, b));
                }
            }
            // Ended contacts are told first, as the engine tells them when an object is hidden.
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                // Only pairs that include a trigger are told that contact ended; unlike Unity,
                // this stub never sends OnCollisionExit2D or any Stay message.
                if (a.gameObject.activeInHierarchy) Engine.Send(a.gameObject, "OnTriggerExit2D", b);
                if (b.gameObject.activeInHierarchy) Engine.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            foreach (var (a, b) in touching.Where(p => !contacts.Contains(p)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            contacts = touching;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    // A box stands in for the tiles' shape.
    public class TilemapCollider2D : BoxCollider2D { }
}
