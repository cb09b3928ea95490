/*
 * Deactivates the animator's GameObject when the animator state using this behaviour is entered.
 */
using UnityEngine;

public class DisableAnimatorObjectOnStateEnter : StateMachineBehaviour {

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.gameObject.SetActive(false);
	}
}
