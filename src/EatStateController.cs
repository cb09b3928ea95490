/*
 * A state machine behaviour that marks mutation phases. Entering a MutOut-tagged state, unless
 * JustEat is set, fires the Mutation trigger, copies the player's active ability into the Ability
 * integer and raises OnMutStartedEvent. Leaving a MutIn-tagged state raises OnMutEndedEvent.
 * player is assigned by CharacterAnimationController on enable.
 */
using UnityEngine;
public class EatStateController : StateMachineBehaviour
{
	public Character player;
	private int _mutInTagHash = Animator.StringToHash ("MutIn"),
				_mutOutTagHash = Animator.StringToHash ("MutOut"),
				_mutationHash = Animator.StringToHash ("Mutation");
	
	//events for BottomPanel abilities Buttons to notify when mut started and ended
	public static event System.Action OnMutStartedEvent;
	public static event System.Action OnMutEndedEvent;
	
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.tagHash == _mutOutTagHash)
		{
			// An eat-only transition skips the mutation. No trigger, ability sync or start event
			// happens.
			if(animator.GetBool("JustEat"))
				return;
			
			animator.SetTrigger (_mutationHash);
			animator.SetInteger(player.animationController.AbilityHash,(int)player.currentActiveAbility);
			if(OnMutStartedEvent != null)
			    OnMutStartedEvent();
		}
	}
	
	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.tagHash == _mutInTagHash) {
			if(OnMutEndedEvent != null)
			   OnMutEndedEvent();
		}
	}
}
