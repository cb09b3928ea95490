/*
 * Plays "smasher_attack" on the assigned Animation whenever a collider tagged Player enters this
 * object's 2D trigger.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {
	public Animation anim;
	// Use this for initialization
	void Start () {
	
	}
    void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
			anim.Play("smasher_attack");
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
