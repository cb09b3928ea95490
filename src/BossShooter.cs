/*
 * The boss's weapons. When the player first enters its circle trigger, it disables that trigger so
 * this happens only once and stores the player's transform. It then runs two endless loops:
 * barrels thrown up and to the left with random force every 2 to 4 seconds, and bullets pushed
 * toward the player every coolDown seconds.
 */
using UnityEngine;
using System.Collections;

public class BossShooter : MonoBehaviour {
    public GameObject bullet;
    public GameObject bariel;
    public Transform spawnPoint;
    public Transform barielSpawnPoint;
    public Transform looker;
	public float bulletSpeed;
	public float coolDown;
	bool _targetFound;
	Transform _targetPosition;
	// Use this for initialization
	void Start () {
		_targetFound = false;
    }
	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
            GetComponent<CircleCollider2D>().enabled = false;
            // Clears any loops already running so each one runs only once after the start.
            StopAllCoroutines();
			_targetFound = true;
			_targetPosition = other.transform;
            StartCoroutine (ShootBariel ());
            StartCoroutine (Shoot ());
		}
	}
	// Update is called once per frame
	void Update () {

	}
	public IEnumerator ShootBariel () {
		while (true) {
			GameObject bar = Instantiate (bariel);
			bar.transform.position = barielSpawnPoint.position;
			// (-1, 1) has length about 1.41, so the impulse is about 283 to 566 along the up-left
			// diagonal.
			bar.GetComponent <Rigidbody2D> ().AddForce (new Vector2 (-1, 1) * Random.Range (200f, 400f));
			// Float Range includes both ends, so the pause falls anywhere from 2 to 4 seconds.
			yield return new WaitForSeconds (Random.Range(2f, 4f));
		}
	}
	public IEnumerator Shoot () {
		while (true) {
			GameObject bull = Instantiate (bullet);
			bull.transform.position = spawnPoint.position;
			// Normalizing the direction makes every push exactly bulletSpeed in strength, however
			// far away the player is.
			bull.GetComponent <Rigidbody2D> ().AddForce ((_targetPosition.position - transform.position).normalized * bulletSpeed);
			yield return new WaitForSeconds (coolDown);
		}
	}
}
