/*
 * Self-removing enemy projectile that lives at most five seconds and explodes earlier on any
 * physical collision or on contact with a Shield trigger. Exploding spawns the explode object at
 * its position and removes the projectile. Colliding with a Player also takes one hit point from
 * that Character.
 */
using UnityEngine;
using System.Collections;

public class BukaExplode : MonoBehaviour {
	Animator anim;

	public GameObject explodeObject;
	bool enableToColise = true;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		Destroy(gameObject, 5f);
	}
	
	void PlayExplodeAnimation() {
		GameObject currentExplode = Instantiate<GameObject>(explodeObject);

		currentExplode.transform.position = gameObject.transform.position;

		StartCoroutine(destroyAfterTime(currentExplode, 2f));

		// The explode object must carry an Animation with a clip, because its removal is also
		// scheduled for that clip's length.
		Destroy(currentExplode, currentExplode.GetComponent<Animation>().clip.length);

		Destroy(gameObject);		
	}

	IEnumerator destroyAfterTime(GameObject objectForDestroy, float time) {
		yield return new WaitForSeconds(time);
		Destroy(objectForDestroy);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Shield")) {
			PlayExplodeAnimation();
		}
	}

    void OnCollisionEnter2D(Collision2D other) {
		// The explosion runs for every collision before the tag check, so only the damage is
		// limited to the Player.
		PlayExplodeAnimation();
		if(other.gameObject.CompareTag("Player")) {
			other.gameObject.GetComponent<Character>().ChangeHp(-1);
		}		
    }
}
