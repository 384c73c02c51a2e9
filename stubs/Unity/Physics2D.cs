// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// 2D physics with axis-aligned boxes: bodies, colliders, trigger and collision messages, queries,
// and the layer collision matrix (IgnoreLayerCollision).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float linearDamping;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        internal Vector2 force;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        /// <summary>
        /// There is no mass, so both modes act as if the mass were 1, and a plain force is only
        /// applied by the next Step. Unity divides force and impulse by the body's mass.
        /// </summary>
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) linearVelocity += f;
            else force += f;
        }
    }

    internal struct Box
    {
        public float minX, minY, maxX, maxY;
        public Box(Vector2 center, Vector2 size)
        {
            minX = center.x - size.x / 2; maxX = center.x + size.x / 2;
            minY = center.y - size.y / 2; maxY = center.y + size.y / 2;
        }
        public bool Overlaps(Box o, float eps = 0f) => minX < o.maxX - eps && o.minX < maxX - eps && minY < o.maxY - eps && o.minY < maxY - eps;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();
        /// <summary>
        /// A collider that does not override this has no shape, so contacts, triggers and queries
        /// never find it.
        /// </summary>
        internal virtual IEnumerable<Box> BoxesNear(Box area) { yield break; }
        internal bool Overlaps(Box area) => BoxesNear(area).Any(b => b.Overlaps(area));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Box box
        {
            get
            {
                // The box stays axis-aligned and ignores the transform's rotation, unlike Unity,
                // whose box collider turns with the object.
                Vector3 s = transform.lossyScale;
                return new Box(transform.TransformPoint(offset), new Vector2(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y)));
            }
        }

        internal override IEnumerable<Box> BoxesNear(Box area) { yield return box; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        internal float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> pairs = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        // 层碰撞矩阵：被忽略的两层之间没有触发与碰撞（查询不受影响）
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
        }

        static bool Meet(Collider2D a, Collider2D b)
        {
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            return !ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb)));
        }

        static List<Collider2D> Colliders() => World.Live<Collider2D>().Where(c => c.enabled).ToList();

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = colliders.ToDictionary(c => c, c => c.body);
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var rb in World.Live<Rigidbody2D>())
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    // Gravity is fixed at -9.81 on y here, while Unity reads it from
                    // Physics2D.gravity, which scripts can change.
                    rb.linearVelocity += (new Vector2(0, -9.81f * rb.gravityScale) + rb.force) * dt;
                    rb.linearVelocity *= 1f / (1f + rb.linearDamping * dt);
                    Move(rb, bodies, dt, touching);
                }
                else if (rb.bodyType == RigidbodyType2D.Kinematic)
                    rb.transform.position += (Vector3)(rb.linearVelocity * dt);
                rb.force = Vector2.zero;
            }
            // Only OnCollisionEnter2D is sent. Unlike Unity, OnCollisionStay2D and
            // OnCollisionExit2D are never sent.
            foreach (var pair in touching.Where(p => !contacts.Contains(p)).ToList())
            {
                Send(pair.Item1, "OnCollisionEnter2D", new Collision2D { gameObject = pair.Item2.gameObject });
                Send(pair.Item2, "OnCollisionEnter2D", new Collision2D { gameObject = pair.Item1.gameObject });
            }
            contacts.Clear();
            contacts.UnionWith(touching);

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ba = bodies[a], bb = bodies[b];
                    if (ba == null && bb == null || ba == bb || !Meet(a, b)) continue;
                    if (a is BoxCollider2D box ? b.Overlaps(box.box) : b is BoxCollider2D boxB && a.Overlaps(boxB.box)) now.Add((a, b));
                }
            foreach (var (a, b) in now)
            {
                string message = pairs.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(a, message, b);
                Send(b, message, a);
            }
            foreach (var (a, b) in pairs.Where(p => !now.Contains(p)).ToList())
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            pairs.Clear();
            pairs.UnionWith(now);
        }

        // 停用物体的碰撞体立即结束接触并发 Exit（Unity 的 callbacksOnDisable），再启用时重新 Enter
        internal static void EndContacts(GameObject go)
        {
            var gone = go.Subtree(true).SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            foreach (var (a, b) in pairs.Where(p => gone.Contains(p.Item1) || gone.Contains(p.Item2)).ToList())
            {
                pairs.Remove((a, b));
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
        }

        // 消息发给碰撞体所在的物体，以及它的刚体所在的物体
        static void Send(Collider2D to, string message, object arg)
        {
            if (to.destroyed || !to.gameObject.IsLive) return;
            to.gameObject.SendMessage(message, arg);
            var body = to.body;
            if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage(message, arg);
        }

        // 动态刚体按轴移动，被推出没有动态刚体的实心碰撞体
        static void Move(Rigidbody2D rb, Dictionary<Collider2D, Rigidbody2D> bodies, float dt, HashSet<(Collider2D, Collider2D)> touching)
        {
            var shapes = bodies.Keys.OfType<BoxCollider2D>().Where(c => !c.isTrigger && bodies[c] == rb).ToList();
            // Only colliders with no body or a non-dynamic body block a moving body, so two
            // dynamic bodies pass through each other, unlike in Unity.
            var solids = bodies.Keys.Where(c => !c.isTrigger && (bodies[c] == null || bodies[c].bodyType != RigidbodyType2D.Dynamic)).ToList();
            for (int axis = 0; axis < 2; axis++)
            {
                float v = axis == 0 ? rb.linearVelocity.x : rb.linearVelocity.y;
                rb.transform.position += axis == 0 ? new Vector3(v * dt, 0) : new Vector3(0, v * dt);
                if (v == 0) continue;
                foreach (var shape in shapes)
                    foreach (var solid in solids.Where(s => Meet(shape, s)))
                        foreach (var o in solid.BoxesNear(shape.box).ToList())
                        {
                            Box s = shape.box;
                            if (!s.Overlaps(o, 1e-4f)) continue;
                            float push = axis == 0 ? (v > 0 ? o.minX - s.maxX : o.maxX - s.minX) : (v > 0 ? o.minY - s.maxY : o.maxY - s.minY);
                            rb.transform.position += axis == 0 ? new Vector3(push, 0) : new Vector3(0, push);
                            rb.linearVelocity = axis == 0 ? new Vector2(0, rb.linearVelocity.y) : new Vector2(rb.linearVelocity.x, 0);
                            touching.Add((shape, solid));
                        }
            }
        }

        static IEnumerable<Collider2D> Query(int layerMask) => Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var area = new Box(point, new Vector2(radius * 2, radius * 2));
            return Query(layerMask).FirstOrDefault(c => c.BoxesNear(area).Any(b =>
            {
                float dx = Math.Max(b.minX - point.x, Math.Max(0, point.x - b.maxX));
                float dy = Math.Max(b.minY - point.y, Math.Max(0, point.y - b.maxY));
                return dx * dx + dy * dy <= radius * radius;
            }));
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized, end = origin + d * distance;
            var area = new Box((origin + end) / 2, new Vector2(Math.Abs(end.x - origin.x) + 0.01f, Math.Abs(end.y - origin.y) + 0.01f));
            var best = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Query(layerMask))
                foreach (var b in c.BoxesNear(area))
                {
                    // 平板法求射线与盒子的交点
                    float tMin = 0, tMax = distance;
                    if (!Slab(origin.x, d.x, b.minX, b.maxX, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.minY, b.maxY, ref tMin, ref tMax)) continue;
                    if (tMin < best.distance) best = new RaycastHit2D { collider = c, point = origin + d * tMin, distance = tMin };
                }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask);
    }
}
