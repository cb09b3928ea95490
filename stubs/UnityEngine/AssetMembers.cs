// Stand-in for the members of Unity's asset types (Sprite, AnimationClip, Mesh) that the game and the other
// stand-ins use; the placeholders themselves are in Assets.cs.
using System.Linq;

namespace UnityEngine
{
    public partial class Sprite
    {
        Vector2 _size, _pivot = new Vector2(0.5f, 0.5f);

        /// <summary>Stand-in only: a blank sprite of the given size in world units, its pivot at the given point of it (0..1; default its centre).</summary>
        public Sprite(string name, Vector2 size, Vector2? pivot = null) : this(name) { _size = size; _pivot = pivot ?? new Vector2(0.5f, 0.5f); }

        internal Bounds LocalBounds() => new Bounds(new Vector3((0.5f - _pivot.x) * _size.x, (0.5f - _pivot.y) * _size.y, 0f), new Vector3(_size.x, _size.y, 0f));
    }

    public partial class AnimationClip
    {
        /// <summary>How the legacy Animation component wraps the clip (Loop, PingPong and ClampForever keep it playing).</summary>
        public WrapMode wrapMode { get; set; }
    }

    public partial class Mesh
    {
        Vector3[] _vertices = new Vector3[0];
        Color[] _colors = new Color[0];

        public Vector3[] vertices { get => _vertices.ToArray(); set => _vertices = value?.ToArray() ?? new Vector3[0]; }
        public Color[] colors { get => _colors.ToArray(); set => _colors = value?.ToArray() ?? new Color[0]; }
        public Color32[] colors32
        {
            get => _colors.Select(c => (Color32)c).ToArray();
            set => _colors = (value ?? new Color32[0]).Select(c => (Color)c).ToArray();
        }
    }
}
