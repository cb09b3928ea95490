/*
 * Fires triggerEvent and OnTriggered when a 2D collider enters whose tag matches TagToCheck or
 * whose name matches NameToCheck; an empty tag defaults to Player. SendMessage can also be called
 * directly to fire both without any collider check.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider2D))]
public class TriggerObject : MonoBehaviour {
	
	public UnityEvent triggerEvent;
	
	public string NameToCheck;
	public string TagToCheck;
	public bool disableAfterTriggering;

	public event System.Action OnTriggered;
	

	public virtual void OnTriggerEnter2D (Collider2D collider) {

		if(TagToCheck == string.Empty)
		TagToCheck = "Player";

		if(collider.tag == TagToCheck || collider.name == NameToCheck )	
		{
			SendMessage();
			// Deactivating after firing makes the trigger one-shot.
			if(disableAfterTriggering)
				gameObject.SetActive(false);
		}
	}

	public void SendMessage()
	{
		if (triggerEvent != null)
		{
			triggerEvent.Invoke();
		}

		if (OnTriggered != null)
		{
			OnTriggered();
		}
	}

}
