/*
 * Stand-in for the Unity engine's 2D physics (not Unity's code), plain: box and circle colliders
 * with their bounds, rigidbodies that fall and stop on solid colliders, trigger and collision
 * messages, raycasts and overlap tests, and layers read from the game's Layers.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates 2D physics using collider bounds. Each Simulate step moves rigidbodies along x and
    /// then along y, stopping dynamic ones at solid colliders. It then compares the overlapping
    /// trigger pairs and the blocked contact pairs with those of the step before, and sends enter
    /// and exit messages, plus stay messages for triggers only. EndContacts sends the exit messages
    /// at once for a collider that is switched off. Raycast and OverlapCircle test the same shapes,
    /// filtered by layer bits whose names LayerMask reads from Layers.txt.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // As in the engine, a collider that is off or on an inactive object has an empty box.
        public Bounds bounds { get { return isActiveAndEnabled ? Shape : new Bounds(); } }
        internal virtual Bounds Shape { get { return new Bounds(transform.position, Vector3.zero); } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>
        /// The offset is scaled by lossyScale but never rotated, and box shapes stay axis-aligned,
        /// so a rotated object's colliders sit and block as if unrotated; in Unity they turn with
        /// the transform.
        /// </summary>
        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Bounds Shape
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(Center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override Bounds Shape
        {
            get { return new Bounds(Center, new Vector3(WorldRadius * 2f, WorldRadius * 2f, 0f)); }
        }
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;

        // A force acts over one physics step of 0.02 s.
        public void AddForce(Vector2 force)
        {
            if (isKinematic) return;
            velocity += force / mass * 0.02f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct LayerMask
    {
        static string[] names;
        int mask;

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

        // The layer names come from the game's Layers.txt, as the engine reads its project settings.
        static string[] Names
        {
            get
            {
                if (names != null) return names;
                names = new string[32];
                string path = Path.Combine(AppContext.BaseDirectory, "Layers.txt");
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split(new[] { ' ' }, 2);
                    if (parts.Length == 2 && int.TryParse(parts[0], out int n)) names[n] = parts[1].Trim();
                }
                return names;
            }
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) m |= 1 << layer;
            }
            return m;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float ContactOffset = 0.01f;
        static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void ResetState()
        {
            triggers.Clear();
            contacts.Clear();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        // The nearest enabled collider on the mask along the ray; triggers count, and a collider that
        // holds the origin is hit at distance 0.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) return best;
            float bestDist = distance;
            foreach (Collider2D c in Host.Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!RayHits(c, origin, dir, out float d) || d > bestDist) continue;
                if (best.collider != null && d == bestDist) continue;
                bestDist = d;
                best = new RaycastHit2D { collider = c, distance = d, point = origin + dir * d };
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Host.Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && CircleOverlaps(c, point, radius)) return c;
            return null;
        }

        static bool RayHits(Collider2D c, Vector2 o, Vector2 dir, out float dist)
        {
            dist = 0f;
            if (c is CircleCollider2D circle)
            {
                Vector2 toCenter = circle.Center - o;
                float r = circle.WorldRadius;
                if (toCenter.sqrMagnitude <= r * r) return true;
                float along = Vector2.Dot(toCenter, dir);
                float miss = toCenter.sqrMagnitude - along * along;
                if (along < 0 || miss > r * r) return false;
                dist = along - Mathf.Sqrt(r * r - miss);
                return true;
            }
            Bounds b = c.bounds;
            if (o.x >= b.min.x && o.x <= b.max.x && o.y >= b.min.y && o.y <= b.max.y) return true;
            float tMin = 0f, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Mathf.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                tMin = Mathf.Max(tMin, near);
                tMax = Mathf.Min(tMax, far);
                if (tMin > tMax) return false;
            }
            dist = tMin;
            return true;
        }

        static bool CircleOverlaps(Collider2D c, Vector2 p, float r)
        {
            if (c is CircleCollider2D circle)
            {
                float rr = r + circle.WorldRadius;
                return (circle.Center - p).sqrMagnitude < rr * rr;
            }
            Bounds b = c.bounds;
            float cx = Mathf.Clamp(p.x, b.min.x, b.max.x), cy = Mathf.Clamp(p.y, b.min.y, b.max.y);
            return (new Vector2(cx, cy) - p).sqrMagnitude < r * r;
        }

        // Shapes touch within the default contact offset of each other.
        static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return CircleOverlaps(b, ca.Center, ca.WorldRadius + ContactOffset);
            if (b is CircleCollider2D cb) return CircleOverlaps(a, cb.Center, cb.WorldRadius + ContactOffset);
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x < y.max.x + ContactOffset && y.min.x < x.max.x + ContactOffset
                && x.min.y < y.max.y + ContactOffset && y.min.y < x.max.y + ContactOffset;
        }

        static bool Related(Collider2D a, Collider2D b)
        {
            return a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform);
        }

        // One physics step: bodies move (dynamic ones fall and stop on solid colliders), then the
        // trigger and collision messages for what now touches.
        internal static void Simulate()
        {
            // The step uses the frame's Time.deltaTime, unlike Unity, which runs physics at the
            // fixed timestep. A zero deltaTime moves nothing, but messages are still sent.
            float dt = Time.deltaTime;
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            if (dt > 0f)
                foreach (Rigidbody2D rb in Host.Active<Rigidbody2D>())
                {
                    if (rb.isKinematic) { rb.transform.position += (Vector3)(rb.velocity * dt); continue; }
                    if ((rb.constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition) { rb.velocity = Vector2.zero; continue; }
                    rb.velocity += gravity * rb.gravityScale * dt;
                    if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity = new Vector2(0f, rb.velocity.y);
                    if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity = new Vector2(rb.velocity.x, 0f);
                    MoveBody(rb, new Vector2(rb.velocity.x * dt, 0f), touching);
                    MoveBody(rb, new Vector2(0f, rb.velocity.y * dt), touching);
                }
            List<Collider2D> all = Host.Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Pairs are filtered only by hierarchy. Unlike Unity, this stub checks no
                    // layer collision matrix and needs no Rigidbody2D on either side for trigger
                    // messages. A parent and its child never trigger each other, even when each
                    // has its own body.
                    if ((a.isTrigger || b.isTrigger) && !Related(a, b) && Overlaps(a, b)) now.Add((a, b));
                }
            Dispatch(triggers, now, "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D", false);
            triggers = now;
            // Collision pairs get no stay message, whereas Unity sends OnCollisionStay2D. The only
            // contacts are pairs that a dynamic body met while moving in MoveBody.
            Dispatch(contacts, touching, "OnCollisionEnter2D", null, "OnCollisionExit2D", true);
            contacts = touching;
        }

        // A collider switched off ends its contacts at once, with the exit messages; switched on, it
        // enters what it touches at the next step.
        internal static void EndContacts(Collider2D c)
        {
            End(triggers, c, "OnTriggerExit2D", false);
            End(contacts, c, "OnCollisionExit2D", true);
        }

        static void End(HashSet<(Collider2D, Collider2D)> pairs, Collider2D c, string exit, bool collision)
        {
            foreach (var pair in new List<(Collider2D, Collider2D)>(pairs))
                if ((pair.Item1 == c || pair.Item2 == c) && pairs.Remove(pair)) Send(pair.Item1, pair.Item2, exit, collision);
        }

        static void Dispatch(HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now,
            string enter, string stay, string exit, bool collision)
        {
            foreach (var pair in now)
            {
                if (!before.Contains(pair)) Send(pair.Item1, pair.Item2, enter, collision);
                else if (stay != null) Send(pair.Item1, pair.Item2, stay, collision);
            }
            foreach (var pair in before)
                if (!now.Contains(pair)) Send(pair.Item1, pair.Item2, exit, collision);
        }

        static void Send(Collider2D a, Collider2D b, string message, bool collision)
        {
            SendTo(a, b, message, collision);
            SendTo(b, a, message, collision);
        }

        // To the collider's object and, for a child collider of a body (a compound collider), to the
        // body's object too.
        static void SendTo(Collider2D own, Collider2D other, string message, bool collision)
        {
            if (own.gameObject == null || own.gameObject.destroyed) return;
            object arg = collision ? (object)new Collision2D { collider = other, otherCollider = own } : other;
            Rigidbody2D rb = own.attachedRigidbody;
            Host.SendToObject(own.gameObject, message, arg);
            if (rb != null && rb.gameObject != own.gameObject && !rb.gameObject.destroyed) Host.SendToObject(rb.gameObject, message, arg);
        }

        // Moves a dynamic body along one axis, stopping it at the first solid collider in the way. The
        // body's solid colliders are its own and those of children without a body of their own.
        static void MoveBody(Rigidbody2D rb, Vector2 delta, HashSet<(Collider2D, Collider2D)> touching)
        {
            // Blocking is tested on bounds, so a circle collider stops, and is stopped, like the
            // square around it; Unity uses the true circle.
            List<Collider2D> mine = Host.Colliders().FindAll(c => !c.isTrigger && c.attachedRigidbody == rb);
            if (mine.Count == 0) { rb.transform.position += (Vector3)delta; return; }
            bool xAxis = delta.x != 0f;
            float move = xAxis ? delta.x : delta.y;
            foreach (Collider2D own in mine)
            {
                Bounds ob = own.bounds;
                foreach (Collider2D other in Host.Colliders())
                {
                    if (other.isTrigger || mine.Contains(other) || Related(own, other)) continue;
                    Bounds b = other.bounds;
                    float lo = xAxis ? ob.min.y : ob.min.x, hi = xAxis ? ob.max.y : ob.max.x;
                    float olo = xAxis ? b.min.y : b.min.x, ohi = xAxis ? b.max.y : b.max.x;
                    if (!(lo < ohi - 1e-4f && olo < hi - 1e-4f)) continue;
                    float myMin = xAxis ? ob.min.x : ob.min.y, myMax = xAxis ? ob.max.x : ob.max.y;
                    float otMin = xAxis ? b.min.x : b.min.y, otMax = xAxis ? b.max.x : b.max.y;
                    if (move > 0f && myMax <= otMin + 1e-4f && myMax + move >= otMin - 1e-4f)
                    {
                        move = Mathf.Max(0f, otMin - myMax);
                        touching.Add((own, other));
                    }
                    else if (move < 0f && myMin >= otMax - 1e-4f && myMin + move <= otMax + 1e-4f)
                    {
                        move = Mathf.Min(0f, otMax - myMin);
                        touching.Add((own, other));
                    }
                }
            }
            if (xAxis && move != delta.x) rb.velocity = new Vector2(0f, rb.velocity.y);
            // Stopped by what is below, it also loses x speed to the contact's friction: the default
            // material's 0.4 times the speed it lost pressing down.
            if (!xAxis && move != delta.y)
                rb.velocity = new Vector2(delta.y < 0f ? Mathf.MoveTowards(rb.velocity.x, 0f, 0.4f * -rb.velocity.y) : rb.velocity.x, 0f);
            rb.transform.position += (Vector3)(xAxis ? new Vector2(move, 0f) : new Vector2(0f, move));
        }
    }
}
