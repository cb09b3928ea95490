using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class Companions : MonoBehaviour {

	public GameObject[] dragons;
	private static Companions _instance;
	private int _index;

	public GameObject fireBoosterDragonPrefab, iceBoosterDragonPrefab;

	//variables to distinct different classes play same sound
	public AudioAttributeClass onCompanionAppearSound;
	public MixerGroupAttributeClass mixerGroup;

	void Awake () {
		_instance = GetComponent<Companions> ();
	}

	void Start () {
		ActivateDragons (false);
	}

	void OnEnable () {
		RingOfFireBooster.ButtonClick += RingOfFireBoosterActivated;
		RingOfIceBooster.ButtonClick += RingOfFireBoosterActivated;
		LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered += OnLevelEnd;
	}

	void OnDisable () {
		RingOfFireBooster.ButtonClick -= RingOfFireBoosterActivated;
		RingOfIceBooster.ButtonClick -= RingOfFireBoosterActivated;
		LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered -= OnLevelEnd;
	}

	void OnDestroy () {
		_instance = null;
	}
	//base option to activate/deactivate dragons
	void ActivateDragons (bool isActive) {
		for (int i = 0; i < dragons.Length; i++) {
			dragons [i].SetActive (isActive);
		}
	}

	public static void ActivateNewDragon (Vector3 position) {
		if (_instance._index == _instance.dragons.Length)
			return;
		_instance.ActivateNextDragon (position);
		_instance.PlaySound (_instance.onCompanionAppearSound);
	}

	public static void ActivateNewDragon ()
	{
		if (_instance._index == _instance.dragons.Length)
			return;
		_instance.ActivateNextDragon ();
	}
	//extra function to fix positions or the new spawned dragon. Ahs to be in a class that extends MonoBhevior to have access to use Corutines
	public void ActivateNextDragon (Vector3 position) {
		dragons [_index].SetActive (true);
		GameObject newDragon = Instantiate (BoosterManager.Instance.FireWaveCharges > 0 ? fireBoosterDragonPrefab : iceBoosterDragonPrefab,position, Quaternion.identity);
		newDragon.transform.SetParent (dragons [_index].transform);
		newDragon.transform.localScale = Vector3.one;
		newDragon.transform.DOMove (dragons [_index].transform.position, 1).OnComplete(() => { FixPositionOfNewDragon(newDragon.transform); });
		_index++;
	}
	//used to fix dragons positon after moving it from plane to anwhere
	private void FixPositionOfNewDragon (Transform newDragon) {
		newDragon.localPosition = Vector3.zero;
	}

	public void ActivateNextDragon () {
		dragons [_index].SetActive (true);
		GameObject newDragon = Instantiate (BoosterManager.Instance.FireWaveCharges > 0 ? fireBoosterDragonPrefab : iceBoosterDragonPrefab, dragons [_index].transform.position, Quaternion.identity);
		newDragon.transform.SetParent (dragons [_index].transform);
		newDragon.transform.localScale = Vector3.one;
		_index++;
	}
	//mothod used to activate fire rage axioation by button in the list
	private void RingOfFireBoosterActivated () {
		if (_index <= 0) {
			RingOfFireBooster.ButtonClick -= RingOfFireBoosterActivated;
			RingOfIceBooster.ButtonClick -= RingOfFireBoosterActivated;
			return;
		}
		Animation anim = dragons [_index - 1].GetComponentInChildren<Animation> ();
		anim.Play ("FireCompanion_rage");
		Invoke ("DisableDragon", anim.GetClip ("FireCompanion_rage").length);
	}

	private void DisableDragon () {
		dragons [_index - 1].SetActive (false);
		_index--;
	}

	private void OnLevelEnd () {
		LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered -= OnLevelEnd;
		ActivateDragons (false);
	}

	//refactoring used by several facilities. Plays sounds as TTPlayClipAtPoint even when scene finishes and class goes to DestroyDontOnLoad
	private void PlaySound (AudioAttributeClass sound) {
		TTPlayClipAtPoint.playClipAtPoint(sound.clip, transform.position, mixerGroup.mixerGroup, true, true);
	}
}
