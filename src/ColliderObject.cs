/*
 * Raises two events on a physical 2D collision whose collider matches TagToCheck or NameToCheck;
 * an empty tag falls back to Player.
 */
using UnityEngine;

public class ColliderObject : MonoBehaviour {
	
	public string NameToCheck;
	public string TagToCheck;

	public event System.Action OnCollided;

	public event System.Action<GameObject> OnCollidedWithObjectRef;
	
	private void OnCollisionEnter2D (Collision2D coll) {

		if(TagToCheck == string.Empty)
			TagToCheck = "Player";

		if(coll.collider.tag == TagToCheck || coll.collider.name == NameToCheck )	
		{

			if (OnCollided != null)
			{
				OnCollided();
			}

			if (OnCollidedWithObjectRef != null)
			{
				// Passes the other object in the collision, not this one.
				OnCollidedWithObjectRef(coll.gameObject);
			}
		}
	}
}
