/*
 * Raises the static OnStartStateFinished whenever the animator leaves a state this behaviour is
 * attached to.
 */
using UnityEngine;

public class CharacterStartState : StateMachineBehaviour {

	public static event System.Action OnStartStateFinished;

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (OnStartStateFinished != null) {
			OnStartStateFinished ();
		}
	}

}
