/*
 * Animator state behaviour that raises a static event whenever the state it is attached to is
 * exited.
 */
using System;
using UnityEngine;

public class IntroMovieAnimationListener : StateMachineBehaviour
{
    public static event Action AnimationEnded;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (AnimationEnded != null) {
            AnimationEnded();
        }
    }
}
