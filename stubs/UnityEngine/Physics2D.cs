// Stand-in for UnityEngine.Physics2D, Physics, LayerMask, Ray and RaycastHit2D: plain 2D physics run in
// EngineHost's fixed step. Bodies move by their velocity (no collision response: they pass through each
// other), and overlapping colliders raise the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static readonly bool[,] _ignoredLayers = new bool[32, 32];
        static readonly HashSet<Pair> _ignoredPairs = new HashSet<Pair>();
        static Dictionary<Pair, bool> _touching = new Dictionary<Pair, bool>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static Physics2D()
        {
            EngineHost.AfterFixedStep += Simulate;
            EngineHost.OnReset += Reset;
        }

        /// <summary>Makes sure the static constructor has run (the simulation is subscribed).</summary>
        internal static void Ensure() { }

        static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            Array.Clear(_ignoredLayers, 0, _ignoredLayers.Length);
            _ignoredPairs.Clear();
            _touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            _ignoredLayers[layer1, layer2] = ignore;
            _ignoredLayers[layer2, layer1] = ignore;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) _ignoredPairs.Add(new Pair(collider1, collider2));
            else _ignoredPairs.Remove(new Pair(collider1, collider2));
        }

        // ---- queries ----

        static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.OfType<Collider2D>().ToList())
                {
                    if (c.destroyed || !c.enabled) continue;
                    var body = c.attachedRigidbody;
                    if (body != null && !body.simulated) continue;
                    yield return c;
                }
            }
        }

        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        /// <summary>
        /// Unlike Unity's OverlapCircleAll, there are no minDepth or maxDepth parameters, so
        /// colliders at any z are returned.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            LiveColliders().Where(c => InMask(c, layerMask) && Shape2D.Overlap(c.WorldShape(), Shape2D.Circle(point, radius))).ToArray();

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D();
            var bestDistance = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                var shape = c.WorldShape();
                float t;
                if (Mathf.Abs(ray.direction.z) > 1e-6f) t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                else if (Mathf.Abs(ray.origin.z - c.transform.position.z) < 1e-4f) t = 0f;
                else continue;
                if (t < 0f || t > distance || t >= bestDistance) continue;
                var p = ray.origin + ray.direction * t;
                if (!shape.Contains(p)) continue;
                bestDistance = t;
                best = new RaycastHit2D(c, p, t);
            }
            return best;
        }

        // ---- simulation ----

        static void Simulate(float dt)
        {
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var rb in go.components.OfType<Rigidbody2D>().ToList())
                    if (!rb.destroyed) rb.Integrate(dt);
            }

            var colliders = LiveColliders().ToList();
            var shapes = colliders.Select(c => c.WorldShape()).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<Pair, bool>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ReferenceEquals(ra, rb)) continue;
                    var trigger = a.isTrigger || b.isTrigger;
                    // Triggers need a moving body; collisions need a dynamic one (Unity's default contact rules).
                    if (trigger ? !Moves(ra) && !Moves(rb) : !IsDynamic(ra) && !IsDynamic(rb)) continue;
                    if (_ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31]) continue;
                    var pair = new Pair(a, b);
                    if (_ignoredPairs.Contains(pair)) continue;
                    if (Shape2D.Overlap(shapes[i], shapes[j])) now[pair] = trigger;
                }

            var before = _touching;
            _touching = now;
            foreach (var entry in now)
            {
                var had = before.TryGetValue(entry.Key, out var wasTrigger);
                if (had && wasTrigger != entry.Value)
                {
                    Raise(entry.Key, wasTrigger, "Exit");
                    had = false;
                }
                Raise(entry.Key, entry.Value, had ? "Stay" : "Enter");
            }
            foreach (var entry in before)
                if (!now.ContainsKey(entry.Key)) Raise(entry.Key, entry.Value, "Exit");
        }

        static bool Moves(Rigidbody2D rb) => rb != null && rb.bodyType != RigidbodyType2D.Static;
        static bool IsDynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        static void Raise(Pair pair, bool trigger, string phase)
        {
            Send(pair.a, pair.b, trigger, phase);
            Send(pair.b, pair.a, trigger, phase);
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self.gameObject == null) return;
            var name = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object arg = trigger ? (object)other : new Collision2D(other, self);
            var targets = new List<GameObject> { self.go };
            var body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.go, self.go)) targets.Add(body.go);
            foreach (var go in targets)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed) EngineHost.Message(mb, name, arg, true);
        }

        /// <summary>An unordered pair of colliders, compared by reference.</summary>
        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D a, b;
            public Pair(Collider2D x, Collider2D y)
            {
                if (x.GetInstanceID() <= y.GetInstanceID()) { a = x; b = y; }
                else { a = y; b = x; }
            }
            public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b);
        }
    }

    /// <summary>A collider's shape in world space: a circle or an axis-aligned box (not part of Unity's API).</summary>
    internal struct Shape2D
    {
        public bool circle, none;
        public Vector2 center, half;
        public float radius;

        public static Shape2D Circle(Vector2 center, float radius) => new Shape2D { circle = true, center = center, radius = radius };
        public static Shape2D Box(Vector2 min, Vector2 max) => new Shape2D { center = (min + max) * 0.5f, half = (max - min) * 0.5f };
        public static Shape2D None => new Shape2D { none = true };

        public Vector2 min => circle ? center - Vector2.one * radius : center - half;
        public Vector2 max => circle ? center + Vector2.one * radius : center + half;

        public bool Contains(Vector2 p) => !none && (circle
            ? (p - center).sqrMagnitude <= radius * radius
            : Mathf.Abs(p.x - center.x) <= half.x && Mathf.Abs(p.y - center.y) <= half.y);

        Vector2 ClosestOnBox(Vector2 p) =>
            new Vector2(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));

        public static bool Overlap(Shape2D s, Shape2D t)
        {
            if (s.none || t.none) return false;
            if (s.circle && t.circle) return (s.center - t.center).sqrMagnitude <= (s.radius + t.radius) * (s.radius + t.radius);
            if (s.circle) return (t.ClosestOnBox(s.center) - s.center).sqrMagnitude <= s.radius * s.radius;
            if (t.circle) return (s.ClosestOnBox(t.center) - t.center).sqrMagnitude <= t.radius * t.radius;
            return Mathf.Abs(s.center.x - t.center.x) <= s.half.x + t.half.x && Mathf.Abs(s.center.y - t.center.y) <= s.half.y + t.half.y;
        }
    }

    /// <summary>
    /// Only gravity is kept here, put back to Unity's default on each host reset; Unity's 3D
    /// queries such as Physics.Raycast have no counterpart.
    /// </summary>
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static Physics() => EngineHost.OnReset += () => gravity = new Vector3(0f, -9.81f, 0f);
    }

    /// <summary>
    /// Unlike Unity's LayerMask, there is no GetMask or LayerToName, and layer names come from the
    /// fixed list below rather than from the project settings.
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        /// <summary>The project's layers: Unity's built-in ones, then the game's from 8 on (GameLayers).</summary>
        static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Parallax", "Ground", "Boss", "BossProjectile", "BossProjectileReturned", "PlayerInvincible",
            "Collectables", "FallingStones", "WaveController", "MainCamera", "DecorObstacle", "BossWithBodyNotToFlyThrough",
        };

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
    }

    /// <summary>
    /// Unlike Unity's Ray, there is no GetPoint.
    /// </summary>
    public struct Ray
    {
        Vector3 _direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
    }

    /// <summary>
    /// Holds only collider, point and distance; Unity's hit also gives normal, fraction, rigidbody
    /// and centroid, which this one lacks.
    /// </summary>
    public struct RaycastHit2D
    {
        Collider2D _collider;
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance) { _collider = collider; this.point = point; this.distance = distance; }
        public Collider2D collider => _collider;
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform => _collider != null ? _collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit._collider != null;
    }
}
