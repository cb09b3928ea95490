/*
 * Makes a combo-bonus object fly to a fixed spot on screen. It plays a sound, then waits for its
 * appear animation and delayTime. Each frame it moves toward a viewport point converted to world
 * space. It raises the static start and arrival events, deactivates itself, and adds
 * comboBonusCoinsValue to Collectable.CoinsColleceted.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

[ExecuteInEditMode]
public class BonusMove : MonoBehaviour
{
    public static event Action BonusStartMove;
    public static event Action BonusReachedCounter;

    /// <summary>
    /// Viewport coordinates, where 0 to 1 spans the screen, converted to a world position each
    /// frame.
    /// </summary>
    public Vector3 targetPosition;
    Vector3 _targetPosition = Vector3.zero;

    Animation _bonusAnimation;
    public AnimationClip animationClip;

    public AudioAttributeClass fxSound;
    public MixerGroupAttributeClass audioGroupMixer;

    public float delayTime = 1f;
    public float duration = 1f;

    public int comboBonusCoinsValue = 25;

    void Start()
    {
        _targetPosition = Camera.main.ViewportToWorldPoint(targetPosition);

        _bonusAnimation = GetComponent<Animation>();
       
        StartCoroutine(MoveToCoins());
    }

    IEnumerator MoveToCoins()
    {
        float animationWaitTime = 0;

        TTPlayClipAtPoint.playClipAtPoint(fxSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);

        // A clip set in the inspector takes priority over the Animation component's clip. With
        // neither, the first wait is zero.
        if (animationClip)
        {
            animationWaitTime = animationClip.length;
        }
        else if (_bonusAnimation)
        {
            animationWaitTime = _bonusAnimation.clip.length;
        }

        yield return new WaitForSeconds(animationWaitTime);
        
        yield return new WaitForSeconds(delayTime);

        var timer = 0f;

        SendStartedMoveEvent();

        // Ends within 1 world unit of the target. The Lerp factor grows by deltaTime/duration, so
        // after duration seconds it reaches 1 and Lerp lands on the target.
        while (Vector2.Distance(transform.position, _targetPosition) > 1)
        {
            timer += Time.deltaTime / duration;

            // Converted again each frame because the camera can move while the bonus is flying.
            _targetPosition = Camera.main.ViewportToWorldPoint(targetPosition);
            transform.position = Vector3.Lerp(transform.position, _targetPosition, timer);

            yield return null;
        }

        SendReachedEvent();
        
        gameObject.SetActive(false);

        // Runs in the same frame as SetActive(false), before any further yield, so the coins are
        // still added.
        Collectable.CoinsColleceted += comboBonusCoinsValue;
    }

    void OnDrawGizmos()
    {
        _targetPosition = Camera.main.ViewportToWorldPoint(targetPosition);

        Gizmos.color = Color.red;

        Gizmos.DrawSphere(_targetPosition, 0.5f);
    }


    void SendReachedEvent()
    {
        if (BonusReachedCounter != null)
        {
            BonusReachedCounter();
        }
    }

    void SendStartedMoveEvent()
    {
        if (BonusStartMove != null)
        {
            BonusStartMove();
        }
    }

}
