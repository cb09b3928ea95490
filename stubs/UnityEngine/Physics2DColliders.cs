// Stand-in for Unity's 2D colliders: Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D. Their
// world shape (boxes and polygons as axis-aligned boxes) comes from the Transform's position, rotation and scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's OverlapPoint, IsTouching, Distance and sharedMaterial; every contact test goes
    /// through WorldShape.
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public Collider2D() => Physics2D.Ensure();

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.components.OfType<Rigidbody2D>().FirstOrDefault(c => !c.destroyed);
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                return new Bounds(new Vector3(s.center.x, s.center.y, transform.position.z), (Vector3)(s.max - s.min));
            }
        }

        internal virtual Shape2D WorldShape()
        {
            var p = (Vector2)transform.TransformPoint(m_Offset);
            return Shape2D.Box(p, p);
        }

        /// <summary>The axis-aligned box around the given local points, in world space.</summary>
        internal Shape2D BoxAround(IEnumerable<Vector2> localPoints)
        {
            var first = true;
            Vector2 lo = Vector2.zero, hi = Vector2.zero;
            foreach (var lp in localPoints)
            {
                var w = (Vector2)transform.TransformPoint(lp + m_Offset);
                lo = first ? w : Vector2.Min(lo, w);
                hi = first ? w : Vector2.Max(hi, w);
                first = false;
            }
            return first ? Shape2D.None : Shape2D.Box(lo, hi);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Shape2D WorldShape()
        {
            var h = m_Size * 0.5f;
            return BoxAround(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) });
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Shape2D WorldShape()
        {
            var s = transform.lossyScale;
            return Shape2D.Circle(transform.TransformPoint(offset), m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] List<Vector2[]> m_Paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) },
        };

        public int pathCount
        {
            get => m_Paths.Count;
            set
            {
                while (m_Paths.Count > value) m_Paths.RemoveAt(m_Paths.Count - 1);
                while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]);
            }
        }
        public Vector2[] points { get => GetPath(0); set => SetPath(0, value); }

        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= m_Paths.Count) throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist.");
            return (Vector2[])m_Paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (index >= m_Paths.Count) pathCount = index + 1;
            m_Paths[index] = (Vector2[])points.Clone();
        }

        /// <summary>
        /// The points of every path merge into one box, so gaps between separate paths count as
        /// inside, unlike Unity, which tests each path's polygon.
        /// </summary>
        internal override Shape2D WorldShape() => BoxAround(m_Paths.SelectMany(p => p));
    }
}
