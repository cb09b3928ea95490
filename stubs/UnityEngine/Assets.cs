// Stand-in for Unity's asset types: blank placeholders for art, sound and meshes (nothing is drawn or
// played). They are partial so that each area's stand-in adds the members it needs beside them.
using System;

namespace UnityEngine
{
    public partial class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public partial class Texture : Object { }

    public partial class Texture2D : Texture { }

    public partial class AudioClip : Object
    {
        public AudioClip() { }
        /// <summary>Stand-in only: a silent clip of the given length.</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; set; }
    }

    public partial class AnimationClip : Object
    {
        public AnimationClip() { }
        /// <summary>Stand-in only: a clip that plays nothing for the given length.</summary>
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; set; }
    }

    public partial class Mesh : Object { }
}
