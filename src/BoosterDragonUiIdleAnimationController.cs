/*
 * In Start, sets the Animator's isFire flag when this is the fire booster, and otherwise leaves it
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterDragonUiIdleAnimationController : MonoBehaviour {

	private Animator _animator;
	public bool isFireBooster;

	void Start () 
	{
		_animator = GetComponent<Animator>();
		if (isFireBooster)
		{
			_animator.SetBool("isFire", true);
		}
	}
}
