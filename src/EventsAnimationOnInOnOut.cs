/*
 * Exposes two animation-completion methods that raise matching C# events for subscribers.
 */
using UnityEngine;
using System;

public class EventsAnimationOnInOnOut : MonoBehaviour {

	public event Action InAnimationDone;
	public event Action OutAnimationDone;

	public void OnInAnimationDone()
	{
		// The null check skips raising the event when nobody has subscribed.
		if(InAnimationDone!=null)
			InAnimationDone();
	}

	public void OnOutAnimationDone()
	{
		if(OutAnimationDone!=null)
			OutAnimationDone();
	}
}
