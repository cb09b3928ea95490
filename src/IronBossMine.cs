/*
 * Floor mine that runs one flame cycle each time EnableFlame is called. First a low flame burns
 * for fireDuration. Then a rising wall of fire burns for wallFireDuration, its particles speeding
 * up while the damage collider grows to match. Finally emission stops and the Animator receives
 * EndFire. The opening, waiting and firing sounds share one AudioSource, so each new sound cuts
 * off the last.
 */
using UnityEngine;
using System.Collections;

public class IronBossMine : MonoBehaviour {

	private Animator _silosAnimator;

	public BoxCollider2D fireCollider;

	public ParticleSystem fireParcticleSystem;
	private ParticleSystem.Particle[] _particles;

	private float _defaultRate = 44f;
	private float _wallRate = 100f;

	//звуки
	public AudioClip openSoundClip;
	public AudioClip openWaitSoundClip;
	public AudioClip fireSoundClip;

	public float fireDuration = 1f;
	public float fireInterval = 1f;
	public float wallFireDuration = 2f;
	public float wallFireSpeedDamping = 10f;

	public MixerGroupAttributeClass audioGroupMixer;

	//урон
	public float damage = 10;

	[Range(0,1)]
	public float particleStartLifeTime = 0.5f;

	private AudioSource _audioSource;

	void OnEnable () {

		_audioSource = GetComponent<AudioSource>();
		_audioSource.outputAudioMixerGroup = audioGroupMixer.mixerGroup;

		// The collider starts disabled, so the mine hurts no one until Fire turns it on.
		fireCollider.enabled = false;
		_silosAnimator = GetComponent<Animator> ();
	}

	void IronBossMine_OnTriggered() {
		FindObjectOfType<Character> ().ChangeHp (-1);
	}

	void Start () {
		// The buffer is sized to the system's maximum so that GetParticles can return every live
		// particle.
		_particles = new ParticleSystem.Particle[fireParcticleSystem.maxParticles];
		fireParcticleSystem.enableEmission = false;
		fireParcticleSystem.startLifetime = particleStartLifeTime;
	}

	IEnumerator StartFire () {
		yield return StartCoroutine (Fire ());
		yield return StartCoroutine (WallFire ());
		yield return new WaitForSeconds(fireInterval);
	}

	IEnumerator Fire () {
		float duration = 0;

		fireCollider.enabled = true;
		// An offset of 0.2 and a height of 1.5 make the low flame span from -0.55 to 0.95 around
		// the mine.
		fireCollider.offset = Vector2.up * 0.2f;
		fireCollider.size = new Vector2(fireCollider.size.x, 1.5f);

		fireParcticleSystem.emissionRate = _defaultRate;
		fireParcticleSystem.enableEmission = true;


			
		while (duration <= fireDuration) {
			duration += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator WallFire () {
		float duration = 0;
		var vel = Vector2.up * fireParcticleSystem.startSpeed;
		fireParcticleSystem.emissionRate = _wallRate;

		// This is the height a particle covers at its start speed over its lifetime; a speed of 5
		// and a lifetime of 0.5 give 2.5.
		float maxSize = vel.y * fireParcticleSystem.startLifetime;

		while (duration < wallFireDuration) {
			yield return null;
			duration += Time.deltaTime;
			int aliveParticles = fireParcticleSystem.GetParticles (_particles);
			// Speed grows every frame, for example by 20 over 2 seconds at a damping of 10, and
			// the new speed is written to every live particle.
			vel += Vector2.up * wallFireSpeedDamping * Time.deltaTime;
			for (int i = 0; i < aliveParticles; i++) {    
				_particles [i].velocity = vel;
			}
			fireParcticleSystem.SetParticles (_particles, aliveParticles);

			float yDelta = 0;

			// Growth curve: a quarter of the way through, yDelta is 0.0625; at 0.8 it is about
			// 0.57. Lerping from the current height makes the growth compound toward maxSize.
			if (duration / wallFireDuration < 0.5) {
				yDelta = Mathf.Pow(duration / wallFireDuration, 2);
			} else {
				yDelta = Mathf.Pow(duration / wallFireDuration, 2.5f);
			}

			fireCollider.size = new Vector2 (fireCollider.size.x, Mathf.Lerp (fireCollider.size.y, maxSize, yDelta));
			// The offset is half the height, which keeps the collider's bottom edge at the mine as
			// it grows.
			fireCollider.offset = Vector2.up * fireCollider.size.y * 0.5f;
		}

		fireParcticleSystem.enableEmission = false;
		fireCollider.enabled = false;
		_silosAnimator.SetTrigger ("EndFire");
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
			var character = other.GetComponent<Character> ();
			character.ChangeHp (-1);
		}
	}
	//анимация взрыва запускается по event (в последнем кадре аимации)
	public void EnableFlame() {
		_silosAnimator.SetTrigger ("StartFire");
		PlayOpenSound ();
		// The trigger and sound run regardless, but Unity cannot start a coroutine on an inactive
		// object.
		if (gameObject.activeSelf) {
			StartCoroutine(StartFire ());
		}
	}

	private void DisableFlame () {
	}

	private void PlaySound(AudioAttributeClass sound) {
		_audioSource.clip = sound.clip;
		_audioSource.Play();
	}

	private void PlaySound(AudioClip sound) {
		_audioSource.clip = sound;
		_audioSource.Play();
	}

	private void PlayOpenSound() {
		PlaySound(openSoundClip);
		Invoke("PlayWaitFireSound", 0.4f);
		Invoke("PlayFlameSound", 1.4f);
	}

	private void PlayFlameSound() {
		PlaySound(fireSoundClip);
	}

	private void PlayWaitFireSound() {
		PlaySound(openWaitSoundClip);
	}
}
