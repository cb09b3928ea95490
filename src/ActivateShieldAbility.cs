/*
 * Put on the dragon's animator state of casting the shield (played when the shield ability fires):
 * entering it raises OnShieldActivate, which puts the shield and its satellites up.
 */
using System;
using UnityEngine;

public class ActivateShieldAbility : StateMachineBehaviour
{
    public static event Action OnShieldActivate;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnShieldActivate != null)
        {
            OnShieldActivate();
        }
    }
}
