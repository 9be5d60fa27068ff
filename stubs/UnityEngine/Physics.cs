// Stand-in for the game engine's physics (namespace UnityEngine): plain 2D physics with
// axis-aligned boxes only. Bodies move by velocity under gravity and stop on solid boxes;
// triggers, collisions and raycasts send the engine's messages. Not the engine's solver.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Kept but never read by Step, since rotation is not simulated; in Unity this turns the
        /// body.
        /// </summary>
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        internal Vector2 force;

        public void AddForce(Vector2 f) { force += f; }
        // Rotation is not simulated, so the point only matters for torque, which is dropped.
        public void AddForceAtPosition(Vector2 f, Vector2 position) { force += f; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Bounds WorldBox { get { return new Bounds(transform.position, Vector3.zero); } }
        public Bounds bounds { get { return WorldBox; } }

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal override Bounds WorldBox
        {
            get
            {
                var s = transform.lossyScale;
                var center = transform.position + Vector3.Scale(s, offset);
                return new Bounds(center, new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), 0));
            }
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual Bounds WorldBox { get { return new Bounds(transform.position, Vector3.zero); } }
        public Bounds bounds { get { return WorldBox; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override Bounds WorldBox
        {
            get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size))); }
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;          // points from the other collider towards this one
        public Collider2D collider;      // the other collider
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
        public Collider2D collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        // Each new name gets a layer of its own, from the first user layer on.
        public static int NameToLayer(string name)
        {
            // Unity returns -1 for a name with no layer defined; this stub hands out the next
            // number instead, so the first new name gets 7 + 1 = 8.
            if (!layers.TryGetValue(name, out int layer)) layers[name] = layer = 7 + layers.Count;
            return layer;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Skin = 1e-4f;
        static HashSet<(Object, Object)> _touching = new HashSet<(Object, Object)>();

        internal static void Reset() { _touching.Clear(); }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x - Skin && a.max.x > b.min.x + Skin && a.min.y < b.max.y - Skin && a.max.y > b.min.y + Skin;
        }

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in Engine.objects)
                if (Engine.IsLive(go))
                    foreach (var c in go.GetComponents<T>()) if (!(c is Behaviour b) || b.enabled) list.Add(c);
            return list;
        }

        internal static void Step(float dt)
        {
            var colliders = Live<Collider2D>();
            var contacts = new Dictionary<Collider2D, List<ContactPoint2D>>();
            foreach (var body in Live<Rigidbody2D>())
            {
                var force = body.force;
                body.force = Vector2.zero;
                if (body.isKinematic) continue;
                body.velocity += (gravity * body.gravityScale + force) * dt;
                var own = new List<Collider2D>();
                var solid = new List<Collider2D>();
                foreach (var c in colliders)
                {
                    if (c.isTrigger) continue;
                    var other = c.attachedRigidbody;
                    if (other == body) own.Add(c);
                    else if (other == null || other.isKinematic) solid.Add(c);
                }
                Move(body, own, solid, 0, body.velocity.x * dt, contacts);
                Move(body, own, solid, 1, body.velocity.y * dt, contacts);
            }
            // Only OnCollisionStay2D is sent, on every step a contact lasts; Unity also sends
            // OnCollisionEnter2D and OnCollisionExit2D.
            foreach (var pair in contacts)
            {
                var list = pair.Value;
                Send(pair.Key, "OnCollisionStay2D", new Collision2D { collider = list[0].collider, contacts = list.ToArray() });
                var mirror = new ContactPoint2D[list.Count];
                for (int i = 0; i < list.Count; i++)
                    mirror[i] = new ContactPoint2D { normal = -list[i].normal, collider = pair.Key };
                Send(list[0].collider, "OnCollisionStay2D", new Collision2D { collider = pair.Key, contacts = mirror });
            }
            Triggers(Live<Collider2D>());
            Triggers3D(Live<Collider>());
        }

        static void Move(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solid, int axis, float delta, Dictionary<Collider2D, List<ContactPoint2D>> contacts)
        {
            if (delta == 0) return;
            var t = body.transform;
            var p = t.position;
            if (axis == 0) p.x += delta; else p.y += delta;
            t.position = p;
            foreach (var mine in own)
                foreach (var other in solid)
                {
                    Bounds a = mine.WorldBox, b = other.WorldBox;
                    if (!Overlap(a, b)) continue;
                    p = t.position;
                    Vector2 normal;
                    if (axis == 0)
                    {
                        p.x += delta > 0 ? b.min.x - a.max.x : b.max.x - a.min.x;
                        normal = new Vector2(delta > 0 ? -1 : 1, 0);
                        body.velocity = new Vector2(0, body.velocity.y);
                    }
                    else
                    {
                        p.y += delta > 0 ? b.min.y - a.max.y : b.max.y - a.min.y;
                        normal = new Vector2(0, delta > 0 ? -1 : 1);
                        body.velocity = new Vector2(body.velocity.x, 0);
                    }
                    t.position = p;
                    if (!contacts.TryGetValue(mine, out var list)) contacts[mine] = list = new List<ContactPoint2D>();
                    list.Add(new ContactPoint2D { normal = normal, collider = other });
                }
        }

        static void Send(Component c, string message, object arg)
        {
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // A trigger message goes to both colliders' objects, and to a body's object when the
        // collider is a child of it; it is sent once when the boxes start to overlap.
        static void Triggers(List<Collider2D> colliders)
        {
            // Only OnTriggerEnter2D is sent, once per new overlap; Unity also sends
            // OnTriggerStay2D and OnTriggerExit2D.
            var now = new HashSet<(Object, Object)>();
            var boxes = new Bounds[colliders.Count];
            var bodies = new Rigidbody2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) { boxes[i] = colliders[i].WorldBox; bodies[i] = colliders[i].attachedRigidbody; }
            for (int i = 0; i < colliders.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (i == j || (bodies[j] != null && j < i) || bodies[i] == bodies[j]) continue;
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !Overlap(boxes[i], boxes[j])) continue;
                    now.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    Enter(a, b, bodies[i]);
                    Enter(b, a, bodies[j]);
                }
            }
            _touching.RemoveWhere(p => p.Item1 is Collider2D);
            _touching.UnionWith(now);
        }

        static void Enter(Collider2D self, Collider2D other, Rigidbody2D body)
        {
            if (self.destroyed || other.destroyed) return;
            Send(self, "OnTriggerEnter2D", other);
            if (body != null && body.gameObject != self.gameObject) Send(body, "OnTriggerEnter2D", other);
        }

        static void Triggers3D(List<Collider> colliders)
        {
            // No rigidbody is asked for here, unlike Unity, where trigger messages need a
            // Rigidbody on one of the two objects; as in the 2D pass, only the enter message is
            // sent.
            var now = new HashSet<(Object, Object)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !a.WorldBox.Intersects(b.WorldBox)) continue;
                    now.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    Send(a, "OnTriggerEnter", b);
                    if (!b.destroyed) Send(b, "OnTriggerEnter", a);
                }
            _touching.RemoveWhere(p => p.Item1 is Collider);
            _touching.UnionWith(now);
        }

        // Boxes on the masked layers, nearest first; a ray starting inside a box hits it at once.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestDistance = float.PositiveInfinity;
            var dir = direction.normalized;
            foreach (var c in Live<Collider2D>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var box = c.WorldBox;
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, dir.x, box.min.x, box.max.x, ref enter, ref exit)) continue;
                if (!Slab(origin.y, dir.y, box.min.y, box.max.y, ref enter, ref exit)) continue;
                if (enter < bestDistance)
                {
                    bestDistance = enter;
                    best = new RaycastHit2D { collider = c, point = origin + dir * enter };
                }
            }
            return best;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (dir == 0) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = Mathf.Max(enter, Mathf.Min(t1, t2));
            exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            return enter <= exit;
        }
    }
}
