/*
 * Pairs two blend-shape animator proxies, head and mouth, into one serializable value.
 */
using Medvedya.SpriteDeformerTools;

using UnityEngine;

[System.Serializable]
public struct BlendShapeParts 
{
    public SpriteDeformerBlendShapeAnimatorProxy headShape;
    public SpriteDeformerBlendShapeAnimatorProxy mouthShape;
}
