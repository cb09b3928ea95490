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
            var kek = animator.GetBehaviours<AnimatorOnStateExitSendMessage>();
            AnimatorOnStateExitSendMessage lol = kek[0];
            lol.StateFinished += OnStateExit;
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
