/*
 * Holds public methods that take no arguments, suitable for animation events on a level-end medal.
 * They play medal sounds, shake the parent animator and raise static events for the save-all,
 * kill-all and shield effects.
 */
using System;
using UnityEngine;

public class LevelEndAnimationEvents : MonoBehaviour
{
    public static event Action OnSaveAllCompleted;
    public static event Action OnKillAllCompleted;
    public static event Action<bool, bool> OnShieldCompleted;

    public Animator parentAnimator;

    public void CallParentShake()
    {
        // Needs LevelCanvasSounds.Instance to have run Awake, or this throws.
        LevelCanvasSounds.Instance.PlayMedalHitSound();
        parentAnimator.SetTrigger("Shake");
    }
    
    public void EnableSaveAllEffects()
    {
        if (OnSaveAllCompleted != null)
        {
            OnSaveAllCompleted();
        }
    }

	public void EnableKillAllEffects()
	{
		if (OnKillAllCompleted != null)
			OnKillAllCompleted();
	}

	public void EnableShieldEffects()
	{
		if (OnShieldCompleted != null)
			OnShieldCompleted(true, true);
	}
	
	
    void OnEnable()
    {
	    LevelCanvasSounds.Instance.PlayMedalAchivedSound();
    }
}
