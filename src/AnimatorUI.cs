/*
 * Hides the animated object once the animator leaves whichever state this behaviour is attached
 * to.
 */
using UnityEngine;

public class AnimatorUI : StateMachineBehaviour
{

    //OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Deactivates the whole GameObject with its children, not just the Animator component.
        animator.gameObject.SetActive(false);
    }
}
