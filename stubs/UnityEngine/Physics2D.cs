// Stand-in for the Unity engine (UnityEngine), which can't be had here: 2D physics, reduced to
// what the game uses: gravity on rigidbodies and boxes that report when they start to overlap.
// See README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static HashSet<Tuple<int, int>> contacts = new HashSet<Tuple<int, int>>();

        /// <summary>
        /// Moves the rigidbodies, then sends OnTriggerEnter2D (if either box is a trigger) or
        /// OnCollisionEnter2D to the scripts of both objects when a rigidbody's box starts to
        /// overlap another enabled box on an active object.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var live = Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToList();
            foreach (var rb in live.OfType<Rigidbody2D>())
            {
                rb.velocity = rb.velocity + gravity * (rb.gravityScale * dt);
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            }
            var boxes = live.OfType<BoxCollider2D>().Where(b => b.enabled).ToList();
            var now = new HashSet<Tuple<int, int>>();
            var entered = new List<BoxCollider2D[]>();
            foreach (var a in boxes.Where(b => b.GetComponent<Rigidbody2D>() != null))
                foreach (var b in boxes.Where(b => b.gameObject != a.gameObject && a.Overlaps(b)))
                {
                    var key = Tuple.Create(Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                    if (now.Add(key) && !contacts.Contains(key))
                        entered.Add(new[] { a, b });
                }
            contacts = now;
            foreach (var pair in entered)
                for (int i = 0; i < 2; i++)
                {
                    BoxCollider2D self = pair[i], other = pair[1 - i];
                    if (self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy)
                        continue;
                    foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (pair[0].isTrigger || pair[1].isTrigger)
                            Host.Send(script, "OnTriggerEnter2D", other);
                        else
                            Host.Send(script, "OnCollisionEnter2D", new Collision2D { collider = other, otherCollider = self });
                }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>A box of the given size, scaled and placed by its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 p = transform.position, q = other.transform.position;
            Vector3 s = Vector3.Scale(transform.lossyScale, size), t = Vector3.Scale(other.transform.lossyScale, other.size);
            return Math.Abs(p.x - q.x) * 2 < Math.Abs(s.x) + Math.Abs(t.x) && Math.Abs(p.y - q.y) * 2 < Math.Abs(s.y) + Math.Abs(t.y);
        }
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
