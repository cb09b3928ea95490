/*
 * Relays calls to OnHeartShieldedUp to listeners of the static HeartShieldedUp event.
 */
using UnityEngine;
using System;

public class HeartUiScript : MonoBehaviour {

	public static event Action HeartShieldedUp;

	public void OnHeartShieldedUp(){
		if (HeartShieldedUp!=null) HeartShieldedUp();
	}
}
