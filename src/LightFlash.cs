/*
 * Plays the assigned animation each time the trigger fires, subscribing only while this component
 * is enabled.
 */
using UnityEngine;

public class LightFlash : MonoBehaviour
{
	public TriggerObject trigger;
	public Animation animationObject;

	private void OnEnable()
	{
		trigger.OnTriggered += Trigger_OnTriggered;
	}

	private void OnDisable()
	{
		trigger.OnTriggered -= Trigger_OnTriggered;
	}

	private void Trigger_OnTriggered()
	{
		animationObject.Play();
	}
}
