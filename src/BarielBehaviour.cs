/*
 * A thrown barrel that destroys itself after 5 seconds. Hitting the player before it is deflected
 * costs 1 HP and removes it. A Shield trigger sets isBack and tweens the rigidbody linearly at
 * tweenSpeed. After deflection it is removed on contact with MonkeyBoss. BossMovement reads isBack
 * to decide whether a barrel hurts the boss.
 */
using UnityEngine;
using DG.Tweening;

public class BarielBehaviour : MonoBehaviour {
	Vector2 targetPosition;
	public bool isBack;
	Rigidbody2D rigid;
	public float tweenSpeed = 50;
	// Use this for initialization
	void Start () {
		isBack = false;
		rigid = GetComponent<Rigidbody2D>();
		// Fixed once at spawn: 1 unit right and 1 down from where the barrel appeared, so (10,5)
		// gives (11,4).
		targetPosition = new Vector2(transform.position.x + 1, transform.position.y-1);
		Destroy(gameObject, 5);
	}
	void OnCollisionEnter2D(Collision2D other) {
		if (other.gameObject.CompareTag("Player") && !isBack)
		{
			other.gameObject.GetComponent<Character>().ChangeHp(-1);
			Destroy(gameObject);
		}
		else if (other.gameObject.CompareTag("MonkeyBoss") && isBack == true) {
			Destroy(gameObject);
		}
	}
	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag ("Shield")) {
			BackToBoss();
		}
	}
	void BackToBoss () {
		isBack = true;
		// SetSpeedBased makes tweenSpeed a speed in units per second rather than a duration.
		rigid.DOMove(targetPosition, tweenSpeed, false).SetEase(Ease.Linear).SetSpeedBased(true);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
