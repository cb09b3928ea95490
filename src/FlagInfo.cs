/*
 * Groups a flag's Animator with a GameObject in one serializable value.
 */
using UnityEngine;

[System.Serializable]
public struct FlagInfo
{
    public Animator flagAnimator;
    public GameObject flagOn;
}
