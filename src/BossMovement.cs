/*
 * Jungle boss body. It patrols the given points back and forth forever and loses health when hit
 * by a deflected barrel or a bullet. When health reaches exactly 3, it restarts the shooter's
 * bullet loop and starts the missile launcher. At 0 or below it stops both and destroys itself.
 * The health Text is refreshed after every change.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class BossMovement : MonoBehaviour {
	public Transform[] points = new Transform[2];
	public GameObject mainBody;
	public float health = 10;
    public Text healthBar;
    public BossShooter shoot;
    public LandMissalesBehav land;
	
    public float tweenTime = 25;
	List<Vector3> direction = new List<Vector3>();
	// Use this for initialization
	void Start () {
        healthBar.text = health + string.Empty;
        for (int i = 0; i < points.Length; i++) {
			direction.Add(points[i].position);
		}
		// Speed-based, so tweenTime is units per second rather than seconds. SetLoops(-1, Yoyo)
		// repeats forward and back without end.
		transform.DOPath(direction.ToArray(), tweenTime, PathType.Linear, PathMode.Sidescroller2D, 1, Color.green).SetEase(Ease.Linear).SetSpeedBased(true).SetLoops(-1, LoopType.Yoyo);
	}
	void OnTriggerEnter2D(Collider2D other) {
		// Only barrels already sent back by the shield count. A barrel still on its first flight
		// does no damage here.
		if (other.CompareTag ("Bariel") && other.GetComponent<BarielBehaviour>().isBack == true) {
			HealthChanges(1);
		}
	}
	void OnCollisionEnter2D(Collision2D other) {
		if (other.gameObject.CompareTag("Bullet")) {
			HealthChanges(1);
		}
	}
	void HealthChanges(float amount) {
		// The amount parameter is not used. Each call takes off exactly 1.
		health--;
        healthBar.text = health + string.Empty;
		// Exact equality works because health starts at 10 and drops by whole numbers, so the
		// seventh hit reaches 3.
		if (health == 3)
        {
            // Stops the barrel loop as well. Only Shoot is restarted, and it runs on the shooter,
            // so the shooter's StopAllCoroutines can end it later.
            shoot.StopAllCoroutines();
            shoot.StartCoroutine(shoot.Shoot());
            land.StartCoroutine(land.Launch());
        }
		else if (health <= 0) {
            shoot.StopAllCoroutines();
            land.StopAllCoroutines();
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
