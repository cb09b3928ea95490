/*
 * Shows the medal gears on one chapter's gates and keeps their state in PlayerPrefs under the
 * parent object's name. Start restores saved gears and, for the current chapter only, moves medals
 * collected in the level into free slots and saves them at once. When the transition finishes,
 * UpdateGates flies those medals to their slots while driving a separate visual counter, then
 * raises OnAllMedalsAttached; skipping or opening the mountain jumps straight to the end state.
 * Opening the gates hides the fog, saves the opened state and unlocks the chapter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class GatesUI : MonoBehaviour {
	//===================================================================
	public Image gearsBackground;
	private List<int> _medalsToAdd = new List<int>();
	private List<int> _gearIndexesToAddList = new List<int>();
	public RectTransform gearsParent;
	
	public GameObject gearMap;
	public GameObject gearHint;
	
	public BlurZoomInZoomOutPanel blur;
	
	public GameObject mecanimObject;
	public GameObject zoomObject;
	public RectTransform unlockZoomObject;
	
	public FogMap fog;
	
	public TestingRotation openMecanim;
	
	public Sprite[] gearSprites;
	public Image[] gearImages;
	
	public bool isFingerTutorialNeeded;
	
	private int _medalsCount;
	/// <summary>
	/// Setting a different value raises OnMedalsCountChanged and saves the count under this
	/// chapter's key; setting an equal value does nothing.
	/// </summary>
	public int MedalsCount { 
		get {
			return _medalsCount;
		}
		set {
			if (_medalsCount != value) {
				_medalsCount = value;
				if (OnMedalsCountChanged != null) {
					OnMedalsCountChanged(_medalsCount);
				}
				PlayerPrefs.SetInt("MedalsCount:" + transform.parent.name, _medalsCount);
				PlayerPrefs.Save();
			}
		}
	}
	/// <summary>
	/// Capacity equals the number of gear slots, so all medals are collected once the count fills
	/// every slot.
	/// </summary>
	private int _targetNumberOfMedals { get { return gearImages.Length; } }
	public bool IsAllMedalsCollected { get {return MedalsCount == _targetNumberOfMedals; }}
    public bool IsGatesOpened { get { return PlayerPrefs.GetInt("Gates:" + transform.parent.name, 0) == 1; } }
	//===================================================================
	private bool _isCanMakeFlyes;

	private void OnEnable() {
		// Loaded here, before Start, so the trimming in CheckIfItsToManyMedals sees the saved
		// count.
		MedalsCount = PlayerPrefs.GetInt("MedalsCount:" + transform.parent.name, 0);
		// Removing before adding keeps this handler from being registered twice across enable
		// cycles.
		Transition.OnTransitionInFinshed -= CheckAndCallForGatesFingerTutorial;
		Transition.OnTransitionInFinshed += CheckAndCallForGatesFingerTutorial;
		Transition.OnTransitionInFinshed += UpdateGates;
		openMecanim.OnGatesOpened += DisableFog;
		if (IsGatesOpened) {
			zoomObject.SetActive(false);
			GetComponent<Animation>().Play("GatesOpenedInsta");
		}
		CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
		CoinsFlyUI.OnResourcesFinishedFly += OnResourcesFinishedFly;
		
		MainMenuBehavior.OnMountainOpened -= FastFinishMedalsFlyIfGoToMountain;
		MainMenuBehavior.OnMountainOpened += FastFinishMedalsFlyIfGoToMountain;
		
		ButtonToScipButtonToScipMedals.SkipMedalsClick -= OnSkipClick;
		ButtonToScipButtonToScipMedals.SkipMedalsClick += OnSkipClick;
	}
	
	private void OnDisable() {
		Transition.OnTransitionInFinshed -= UpdateGates;
		openMecanim.OnGatesOpened -= DisableFog;
		CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
		Transition.OnTransitionInFinshed -= CheckAndCallForGatesFingerTutorial;
		
		MainMenuBehavior.OnMountainOpened -= FastFinishMedalsFlyIfGoToMountain;
		
		ButtonToScipButtonToScipMedals.SkipMedalsClick -= OnSkipClick;
	}
	
	private void Start() {
		// Only the current chapter's gates take new medals and play the fly-in.
		_isCanMakeFlyes = transform.parent.name == ChaptersManager.Instance.CurrentChapter;
		LoadGear();
		if (IsAllMedalsCollected) {
			return;
		}
		LoadMedalsOnBackGroundIfCollectedInLevel();
	}
	
	//===================================================================
	// Transition events
	private void UpdateGates() {
		if (!_isCanMakeFlyes) {
			return;
		}
		// Cleared first so the fly-in plays at most once, even if the transition event fires
		// again.
		_isCanMakeFlyes = false;
		if (_medalsToAdd.Count > 0) {
			StartCoroutine(StartShowingMedals());
		} else {
			 SendStaticAllMedalsAttached();
		}
	}

	private void DisableFog(GatesUI gatesUI) {
		if (fog) {
			fog.HideAnimation();
		}
        PlayerPrefs.SetInt("Gates:" + transform.parent.name, 1);
		PlayerPrefs.Save();
        ChaptersManager.Instance.UnlockChapter();
	}

	private IEnumerator StartShowingMedals() {
		LevelSelectorSounds.Instance.PlayLootAppearSound();
		gearsBackground.enabled = true;
		// SaveGear has already counted this batch, so the counter starts from the earlier total.
		// For example, with 3 saved and 2 new, MedalsCount is 5 and the counter shows 3.
		TempChangeOfCounter(MedalsCount - _medalsToAdd.Count);
		// Target slots are hidden so each one appears only when its flying medal lands.
		for (int i = 0; i < _gearIndexesToAddList.Count; i++) {
			gearImages[_gearIndexesToAddList[i]].gameObject.SetActive(false);
		}
		float waitTime = 0;
		for (int i = 0; i < _medalsToAdd.Count; i++) {
			Image im = null;
			if (_gearIndexesToAddList.Count > i) { 
				im = gearImages[_gearIndexesToAddList[i]];
			}
			if (im != null) {
				GameObject gear = Instantiate(gearMap, Vector3.zero, Quaternion.identity);
				gear.transform.SetParent(gearsParent);
				gear.transform.localScale = Vector3.one;
				gear.transform.localPosition = Vector3.zero;
				MedalToGate medal = gear.GetComponentInChildren<MedalToGate>();
				if (tutorialStopFlag != null) {
					medal.tutorialStopFlag = tutorialStopFlag;
				}
				medal.targetTransform = im.rectTransform;
				medal.gearImage.sprite = gearSprites[_medalsToAdd[i]];
				StartCoroutine(ShowMedal(_medalsToAdd[i], gear, i));
				if (OnMedalAttachedToGates != null) {
					OnMedalAttachedToGates(_medalsToAdd[i]);
				}
                // Staggers medals by 0.1 s while each ShowMedal runs alongside this loop. The
                // first clip length found becomes the final wait, so the last medal can finish.
                yield return new WaitForSeconds(0.1f);
				if (waitTime == 0 && gear != null && gear.GetComponentInChildren<Animation>()) {
					waitTime = gear.GetComponentInChildren<Animation>().clip.length;
				}
			}
		}
		while (tutorialStopFlag != null && tutorialStopFlag.isMedalsStopedAfterAppearOnScreenWaitingForTutorialModalEnd) {
			yield return null;
		}
		_medalsToAdd.Clear();
		yield return new WaitForSeconds(waitTime);
		gearsBackground.enabled = false;
		SendStaticAllMedalsAttached();
	}
	
	/// <summary>
	/// Flies one medal. After two thirds of the clip it may pause for the tutorial, and after the
	/// last third it enables the slot image and advances the counter. For example, with MedalsCount
	/// 5 and two slots, index 0 shows 4 and index 1 shows 5.
	/// </summary>
	private IEnumerator ShowMedal(int spriteIndex, GameObject gear, int index) {
		gear.SetActive(true);
		if (_gearIndexesToAddList.Count > index) {
			int gearIndex = _gearIndexesToAddList[index];
			gearImages[gearIndex].sprite = gearSprites[spriteIndex];
			gearImages[gearIndex].gameObject.SetActive(true);
			float animationLength = gear.GetComponentInChildren<Animation>().clip.length;
			yield return new WaitForSeconds(animationLength * 2 / 3);
			while (tutorialStopFlag != null && tutorialStopFlag.isMedalsStopedAfterAppearOnScreenWaitingForTutorialModalEnd) {
				yield return null;
			}
			
			yield return new WaitForSeconds(animationLength / 3);
			gearImages[gearIndex].enabled = true;
			TempChangeOfCounter(MedalsCount - _gearIndexesToAddList.Count + 1 + index);
		}
		
		gear.SetActive(false);
	}
	
	public event Action<int> OnMedalsCountChanged;
	public static event Action OnAllMedalsAttached;
	public static event Action<int> OnMedalAttachedToGates;
	
	/// <summary>
	/// Saves the sprite index for a slot and increments MedalsCount, which saves the count as well.
	/// </summary>
	private void SaveGear(int gearIndex, int spriteIndex) {
		PlayerPrefs.SetInt("GatesGear:" + transform.parent.name + gearIndex, spriteIndex);
		PlayerPrefs.Save();
		MedalsCount++;
	}
	
	private void LoadGear() {
		for (int i = 0; i < gearImages.Length; i++) {
			if (PlayerPrefs.HasKey("GatesGear:" + transform.parent.name + i)) {
				gearImages[i].gameObject.SetActive(true);
				gearImages[i].sprite = gearSprites[PlayerPrefs.GetInt("GatesGear:" + transform.parent.name + i)];
				gearImages[i].enabled = true;
			}
		}
	}
	
	private void LoadMedalsOnBackGroundIfCollectedInLevel() {
		if (CollectedResourcesManager.Instance.medalsToAdd.Count > 0) {
			// Pending medals move from the shared manager into this gate and are cleared there, so
			// they are added only once.
			_medalsToAdd = CollectedResourcesManager.Instance.medalsToAdd.GetListValues();// add medals to add
			CollectedResourcesManager.Instance.medalsToAdd.Clear();
			CheckIfItsToManyMedals();
			for (int i = 0; i < _medalsToAdd.Count; i++) {
				// Takes the first inactive slot; the trim above keeps the total within the number
				// of slots.
				int index = Array.FindIndex(gearImages, g => g.gameObject.activeSelf == false);
				_gearIndexesToAddList.Add(index);
				gearImages[index].gameObject.SetActive(true);
				gearImages[index].sprite = gearSprites[_medalsToAdd[i]];
				// Saved immediately, so the medals stay even if the fly-in is skipped or cut
				// short.
				SaveGear(index, _medalsToAdd[i]);
			}
		}
	}
	
	private void CheckIfItsToManyMedals() {
		// Drops the oldest pending medals until they fit. For example, with 5 slots, 4 held and 3
		// pending, two are removed and one is kept.
		while (_medalsToAdd.Count + MedalsCount > _targetNumberOfMedals) {
			_medalsToAdd.Remove(_medalsToAdd[0]);
		}
	}
//===================================================================
	public event Action ShowTutorialFinger;
	/// <summary>
	/// Shows the finger at most once, because its flag key is not per chapter. It appears only when
	/// requested, when the gates are full and when no fly-in is still due.
	/// </summary>
	private void CheckAndCallForGatesFingerTutorial() {
		if (!isFingerTutorialNeeded) {
			return;
		}
		if (PlayerPrefs.GetInt("GatesTutorialFingerShown") == 1) {
			return;
		}
		if (!IsAllMedalsCollected) {
			return;
		}
		if (_isCanMakeFlyes) {
			return;
		}
		PlayerPrefs.SetInt("GatesTutorialFingerShown", 1);
		if (ShowTutorialFinger != null) {
			ShowTutorialFinger();
		}
	}
	
	/// <summary>
	/// The count is ignored; a finished coin fly is just another chance to show the finger.
	/// </summary>
	private void OnResourcesFinishedFly(int cagesNum) {
		CheckAndCallForGatesFingerTutorial();
	}
	
	/// <summary>
	/// Stops every coroutine, including each ShowMedal, shows all pending slots in their final
	/// state and sets the counter to the saved count. It leaves the pending medal list to
	/// OnSkipClick.
	/// </summary>
	private void FastFinishMedalsFlyIfGoToMountain() {
		StopAllCoroutines();
		for (int i = 0; i < _gearIndexesToAddList.Count; i++) {
			gearImages[_gearIndexesToAddList[i]].gameObject.SetActive(true);
			gearImages[_gearIndexesToAddList[i]].enabled = true;
		}
		_gearIndexesToAddList.Clear();
		TempChangeOfCounter(MedalsCount);
		gearsBackground.enabled = false;
	}
	
	[HideInInspector]
	public TutorialListenForMedalCanFly tutorialStopFlag;
	public event Action<int> OnMedalsCountingWhileVisualFlying;
	/// <summary>
	/// Reports the displayed count while medals fly; MedalsCount itself is already final.
	/// </summary>
	private void TempChangeOfCounter(int newNum) {
		if (OnMedalsCountingWhileVisualFlying != null) {
			OnMedalsCountingWhileVisualFlying(newNum);
		}
	}
	
	public GameObject windowAfterGatesOpen;
	
	private void OnSkipClick() {
		if (_medalsToAdd.Count == 0) {
			return;
		}
		// Cleared so UpdateGates will not start the fly-in later.
		_isCanMakeFlyes = false;
		_medalsToAdd.Clear();
		FastFinishMedalsFlyIfGoToMountain();
		SendStaticAllMedalsAttached();
	}
	
	private void SendStaticAllMedalsAttached() {
		if (OnAllMedalsAttached != null) {
			OnAllMedalsAttached();
		}
	}
}
