// Stand-in for Unity's renderers and mesh filter: nothing is drawn; they keep their settings, and a renderer is
// visible while enabled on an active object, with world bounds from its sprite or mesh and its transform.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Stand-in only: when set, isVisible gives this instead of whether it is enabled on an active object.</summary>
        public bool? visibleOverride { get; set; }

        public bool isVisible => visibleOverride ?? (enabled && gameObject != null && gameObject.activeInHierarchy);

        public Bounds bounds
        {
            get
            {
                var local = LocalBounds();
                var t = transform;
                var world = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                var e = local.extents;
                for (var i = 0; i < 8; i++)
                    world.Encapsulate(t.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return world;
            }
        }

        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds() => sprite != null ? sprite.LocalBounds() : base.LocalBounds();
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            var vertices = GetComponent<MeshFilter>()?.sharedMesh?.vertices;
            if (vertices == null || vertices.Length == 0) return base.LocalBounds();
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices.Skip(1)) b.Encapsulate(v);
            return b;
        }
    }

    public class LineRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
