/*
 * Groups three Sprite references into one value the Unity Inspector can serialize.
 */
using UnityEngine;

[System.Serializable]
public struct AbilitySprites
{
    public Sprite sourceSprite;
    public Sprite circleSprite;
    public Sprite disableSprite;
}
