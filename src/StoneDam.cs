/*
 * Stops the level camera when the stop trigger fires and restores its saved speed once a boss
 * grenade collides, replacing the rock with an explosion.
 */
using UnityEngine;

public class StoneDam : MonoBehaviour {
	public TriggerObject camStopTrig;
	public GameObject rock;
	public GameObject explosion;
	private LevelCamera _cam;
	private Collider2D _collider;
	private float _prevSpeed;

	private void OnEnable () {
		_cam = FindObjectOfType<LevelCamera> ();
		_collider = GetComponent<Collider2D> ();
		camStopTrig.OnTriggered += CamStopTrig_OnTriggered;
	}

	private void OnDisable () {
		camStopTrig.OnTriggered -= CamStopTrig_OnTriggered;
	}

	private void CamStopTrig_OnTriggered ()
	{
		// Saved for the collision handler to restore; until this runs the field holds 0.
		_prevSpeed = _cam.GetTrueCameraSpeed();
		_cam.CurrentCameraSpeed = 0;
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if (coll.collider.CompareTag ("BossGrenade")) {
			// With the collider off, later grenades cannot collide and rerun this block.
			_collider.enabled = false;
			Instantiate (explosion, rock.transform.position, Quaternion.identity);
			Destroy (rock);
			_cam.CurrentCameraSpeed = _prevSpeed;
		}
	}
}
