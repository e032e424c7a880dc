// Stand-in for Unity's 2D physics and rendering components: Physics2D, colliders, Rigidbody2D, SpriteRenderer, Sprite, ParticleSystem.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        // World bounds: an axis-aligned box (center, half size) or a circle (center, radius).
        internal abstract bool IsCircle { get; }
        internal abstract Vector2 HalfSize { get; }
        internal Vector2 Center => transform.TransformPoint(offset);
        internal float Radius => HalfSize.x;

        public bool OverlapPoint(Vector2 p) => IsCircle ? (p - Center).sqrMagnitude <= Radius * Radius
            : Math.Abs(p.x - Center.x) <= HalfSize.x && Math.Abs(p.y - Center.y) <= HalfSize.y;

        internal bool OverlapCircle(Vector2 c, float r)
        {
            if (IsCircle) return (c - Center).magnitude <= r + Radius;
            var ctr = Center; var h = HalfSize;
            var closest = new Vector2(Mathf.Clamp(c.x, ctr.x - h.x, ctr.x + h.x), Mathf.Clamp(c.y, ctr.y - h.y, ctr.y + h.y));
            return (closest - c).sqrMagnitude <= r * r;
        }

        internal bool Overlaps(Collider2D o)
        {
            if (o.IsCircle) return OverlapCircle(o.Center, o.Radius);
            if (IsCircle) return o.OverlapCircle(Center, Radius);
            Vector2 a = Center, b = o.Center, ha = HalfSize, hb = o.HalfSize;
            return Math.Abs(a.x - b.x) <= ha.x + hb.x && Math.Abs(a.y - b.y) <= ha.y + hb.y;
        }

        // Distance along the ray to the shape, or -1.
        internal float RayHit(Vector2 o, Vector2 d)
        {
            if (OverlapPoint(o)) return 0f;
            var c = Center;
            if (IsCircle)
            {
                var m = o - c;
                float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - Radius * Radius, disc = b * b - cc;
                if (disc < 0) return -1f;
                float t = -b - (float)Math.Sqrt(disc);
                return t >= 0 ? t : -1f;
            }
            var h = HalfSize;
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = (i == 0 ? c.x - h.x : c.y - h.y), hi = (i == 0 ? c.x + h.x : c.y + h.y);
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1f; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1f;
            }
            return tmin;
        }

        internal static Vector2 Abs2(Vector3 v) => new Vector2(Math.Abs(v.x), Math.Abs(v.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool IsCircle => false;
        /// <summary>
        /// Extents come from lossyScale only, so the box stays axis-aligned when the object
        /// rotates, unlike Unity, whose BoxCollider2D turns with its transform.
        /// </summary>
        internal override Vector2 HalfSize { get { var s = Abs2(transform.lossyScale); return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool IsCircle => true;
        internal override Vector2 HalfSize { get { var s = Abs2(transform.lossyScale); float r = radius * Math.Max(s.x, s.y); return new Vector2(r, r); } }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override bool IsCircle => false;
        internal override Vector2 HalfSize
        {
            get
            {
                var s = Abs2(transform.lossyScale);
                if (points.Length == 0) return new Vector2(s.x / 2, s.y / 2);
                // The polygon becomes an axis-aligned box spanning its largest absolute coordinate
                // on each axis, unlike Unity, which tests the polygon's own outline.
                float hx = points.Max(p => Math.Abs(p.x)), hy = points.Max(p => Math.Abs(p.y));
                return new Vector2(hx * s.x, hy * s.y);
            }
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>
    /// Nothing steps this body: velocity and gravityScale move nothing, and isKinematic is not
    /// linked to bodyType as in Unity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;
        public bool isKinematic;
        public Vector2 velocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        /// <summary>
        /// Always null here, while Unity returns the transform of the collider that was hit.
        /// </summary>
        public Transform transform => null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        /// <summary>
        /// A mask of 0 admits every layer here, whereas in Unity a zero mask matches nothing.
        /// </summary>
        static List<Collider2D> Live(int mask) => Engine.colliders
            .Where(c => c.enabled && Engine.InScene(c) && (mask == 0 || (mask & (1 << c.go.layer)) != 0)).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (var c in Live(layerMask))
            {
                float t = c.RayHit(origin, d);
                if (t < 0 || t > distance || t > bestT) continue;
                if (t == bestT && Area(c) >= Area(best.collider)) continue;
                bestT = t; best = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
            }
            return best;
        }

        // Among hits at the same distance the smallest shape wins (a person standing in a room).
        static float Area(Collider2D c) => c.HalfSize.x * c.HalfSize.y;

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Live(layerMask).Where(c => c.OverlapCircle(point, radius)).ToArray();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            int n = 0;
            foreach (var c in OverlapCircleAll(point, radius, layerMask))
            {
                if (n >= results.Length) break;
                results[n++] = c;
            }
            return n;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => Live(layerMask).FirstOrDefault(c => c.OverlapPoint(point));

        internal static void ClearContacts() => contacts.Clear();

        static bool Receives(Collider2D c) => c.go.components.Any(x => x is MonoBehaviour && Engine.FindMethod(x.GetType(), "OnTriggerEnter2D", 1) != null);

        // OnTriggerEnter2D for pairs that began to overlap this frame (a trigger or a Rigidbody2D on either side).
        internal static void CheckTriggers()
        {
            var cols = Live(-1);
            var receivers = cols.Where(Receives).ToList();
            var now = new HashSet<(int, int)>();
            var enter = new List<(Collider2D, Collider2D)>();
            foreach (var a in receivers)
                foreach (var b in cols)
                {
                    if (a.go == b.go) continue;
                    // Unity needs a Rigidbody2D on one side for trigger messages and sends
                    // OnCollisionEnter2D when neither is a trigger; here either condition gives
                    // OnTriggerEnter2D, with no Stay or Exit.
                    if (!(a.isTrigger || b.isTrigger || a.attachedRigidbody != null || b.attachedRigidbody != null)) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    if (now.Contains(key) || !a.Overlaps(b)) continue;
                    now.Add(key);
                    if (!contacts.Contains(key)) enter.Add((a, b));
                }
            contacts = now;
            foreach (var (a, b) in enter)
            {
                Notify(a, b);
                Notify(b, a);
            }
        }

        static void Notify(Collider2D self, Collider2D other)
        {
            if (!Object.Alive(self) || !Object.Alive(other)) return;
            foreach (var c in self.go.components.ToArray())
                if (Object.Alive(c)) Engine.Send(c, "OnTriggerEnter2D", other);
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Vector2 pivot;
    }

    public class Material : Object { }

    public abstract class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren) => playing = false;
        /// <summary>
        /// Pause clears the same flag as Stop, so isStopped becomes true, whereas a paused Unity
        /// system reports neither playing nor stopped; no particles are emitted in any state.
        /// </summary>
        public void Pause() => playing = false;
    }
}
