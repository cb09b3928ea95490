/*
 * Exposes a target transform and, on Hide, plays the "modal_out" state when the object has an
 * Animator.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class TutorialFeatureBubble : MonoBehaviour 
	{
	    public Transform targetPointForFyingAdsDragon;
		
		public void Hide()
		{
			if (GetComponent<Animator>()) GetComponent<Animator>().Play("modal_out");
		}
	}
