/*
 * Put on the dragon's animator state that follows eating an ability (the mutation): entering it
 * raises OnFire, which sets the ability object switched on by the pick-up firing by itself.
 */
using System;
using UnityEngine;

public class StartAutoFire : StateMachineBehaviour
{
    public static event Action OnFire;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnFire != null)
        {
            OnFire();
        }
    }
}
