/*
 * Put on an animator state: raises StateFinished when the animator leaves that state.
 */
using System;
using UnityEngine;

public class AnimatorOnStateExitSendMessage : StateMachineBehaviour
{
    public event Action StateFinished;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (StateFinished != null)
        {
            StateFinished();
        }
    }
}
