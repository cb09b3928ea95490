/*
 * Plays a one-shot sketch. On enable it subscribes to the first AnimatorOnStateExitSendMessage
 * behaviour on its animator, and when that state exits it raises OnAnimationEnd and destroys its
 * own object.
 */
using System;
using UnityEngine;

public class PrincessFlyAwaySketch : MonoBehaviour
{
    public Animator animator;

    public event Action OnAnimationEnd;

    void OnEnable()
    {
        if (animator.GetBehaviours<AnimatorOnStateExitSendMessage>() != null)
        {
            var messageSenders = animator.GetBehaviours<AnimatorOnStateExitSendMessage>();
            AnimatorOnStateExitSendMessage messageSender = messageSenders[0];
            messageSender.StateFinished += OnStateExit;
        }
    }

    void OnStateExit()
    {
        if (OnAnimationEnd != null)
        {
            OnAnimationEnd();
        }

        Destroy(gameObject);
    }
}
