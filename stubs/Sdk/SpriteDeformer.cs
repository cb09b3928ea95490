// Stand-in for Sprite Deformer's blend-shape animator proxy: a component holding the blend value that animations
// and scripts set; no mesh is deformed.
using UnityEngine;

namespace Medvedya.SpriteDeformerTools
{
    public class SpriteDeformerBlendShapeAnimatorProxy : MonoBehaviour
    {
        public float value_00;
    }
}
