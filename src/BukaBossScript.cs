/*
 * The Buka boss. Its angry-jump animation calls OnAngryJump by an animation event when it lands;
 * that raises OnAngryJumpCallback, and every stone spawner (StoneFallBeh) drops its stones.
 */
using System;
using UnityEngine;

public class BukaBossScript : MonoBehaviour
{
    public static event Action OnAngryJumpCallback;

    public void OnAngryJump()
    {
        if (OnAngryJumpCallback != null)
            OnAngryJumpCallback();
    }
}
