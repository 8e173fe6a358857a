// Stand-in for the Unity engine: 2D bodies, box colliders, layers and overlap queries. Axis-aligned,
// with no rotation, forces, friction or pushing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box here ignores the transform's scale and rotation, unlike Unity, where a
        /// BoxCollider2D's bounds grow with the object's scale.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, size); } }

        internal bool live { get { return enabled && gameObject.active; } }
    }

    public class BoxCollider2D : Collider2D { }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return Engine.layers.IndexOf(layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < Engine.layers.Count ? Engine.layers[layer] : ""; }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            // The angle argument is ignored in this stub, so the box is always axis-aligned,
            // unlike Unity, which rotates the query box by angle degrees.
            return Query(layerMask, c => c.bounds.Overlaps(new Bounds(point, size), 0));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Query(layerMask, c =>
            {
                Vector3 min = c.bounds.min, max = c.bounds.max;
                float dx = point.x - System.Math.Clamp(point.x, min.x, max.x);
                float dy = point.y - System.Math.Clamp(point.y, min.y, max.y);
                return dx * dx + dy * dy <= radius * radius;
            });
        }

        static Collider2D Query(int layerMask, System.Func<Collider2D, bool> hit)
        {
            return Engine.colliders.FirstOrDefault(c => c.live && (layerMask & 1 << c.gameObject.layer) != 0 && hit(c));
        }

        internal static void Reset()
        {
            contacts.Clear();
        }

        // Gravity, then motion with solid bodies stopped at solids, then the trigger messages.
        internal static void Step()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += gravity * body.gravityScale * Time.deltaTime;
                }
                Move(body, new Vector3(body.velocity.x * Time.deltaTime, 0, 0));
                Move(body, new Vector3(0, body.velocity.y * Time.deltaTime, 0));
            }

            Collider2D[] live = Engine.colliders.Where(c => c.live).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<((Collider2D, Collider2D), string)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    var pair = (live[i], live[j]);
                    if (live[i].gameObject != live[j].gameObject && (live[i].isTrigger || live[j].isTrigger)
                        && (live[i].GetComponent<Rigidbody2D>() || live[j].GetComponent<Rigidbody2D>())
                        && live[i].bounds.Overlaps(live[j].bounds, 0))
                    {
                        now.Add(pair);
                        messages.Add((pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D"));
                    }
                }
            }
            messages.InsertRange(0, contacts.Where(p => !now.Contains(p)).Select(p => (p, "OnTriggerExit2D")));
            contacts = now;
            foreach (var ((a, b), message) in messages)
            {
                Engine.Send(a.gameObject, message, b);
                Engine.Send(b.gameObject, message, a);
            }
        }

        static void Move(Rigidbody2D body, Vector3 step)
        {
            body.transform.position += step;
            if (body.isKinematic || step == Vector3.zero)
            {
                return;
            }
            foreach (Collider2D own in body.gameObject.components.OfType<Collider2D>().Where(c => c.live && !c.isTrigger))
            {
                foreach (Collider2D other in Engine.colliders.Where(c => c.live && !c.isTrigger && c.gameObject != body.gameObject))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    if (!a.Overlaps(b, 0.0001f))
                    {
                        continue;
                    }
                    if (step.x != 0)
                    {
                        body.transform.position += new Vector3(step.x > 0 ? b.min.x - a.max.x : b.max.x - a.min.x, 0, 0);
                        body.velocity.x = 0;
                    }
                    else
                    {
                        body.transform.position += new Vector3(0, step.y > 0 ? b.min.y - a.max.y : b.max.y - a.min.y, 0);
                        body.velocity.y = 0;
                    }
                }
            }
        }
    }
}
