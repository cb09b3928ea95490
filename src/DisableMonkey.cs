/*
 * Put on the death state of a monkey's animator; the monkey sets itself here on Start. When the
 * death animation is over and the animator leaves that state, the dead monkey is disabled.
 */
using UnityEngine;

public class DisableMonkey : StateMachineBehaviour
{
    public MonkeyBehaviour monkey;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        monkey.gameObject.SetActive(false);
    }
}
