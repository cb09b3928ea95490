/*
 * Shows the mission panel, with one row each for the rescue, kill and untouched missions, and
 * hides any row the current mission does not count. When the level is finished, rows already
 * completed for this level appear done at once, and StartShow counts up the rest one after
 * another, marks each passed or failed, and raises that row's static event before and after.
 * Before the level ends, the rows show live progress directly instead. Both paths also hand the
 * collected gems and coins to CollectedResourcesManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameMissionPanelUI : MissionPanelUI {
	/// <summary>
	/// Each per-row event gets (row completed, true) when its result appears and (row completed,
	/// false) once its closing delay ends.
	/// </summary>
	public static event Action<bool, bool> OnBadSaveAllCallback;
	public static event Action<bool, bool> OnBadKillAllCallback;
	public static event Action<bool, bool> OnBadShieldCallback;
	public static event Action OnAllAnimationsCompleted;
	
	/// <summary>
	/// Raised at the end of StartShow, just before OnAllAnimationsCompleted, and only when every
	/// mission is either complete or not active.
	/// </summary>
	public static event Action OnAllAnimationsCompletedWithCheckAllMissionsCompleted;
	
	private bool _allMissionsComplete;
	
	public GameObject saveAllStatsParent;
	public GameObject killAllStatsParent;
	
	/// <summary>
	/// OnEnable runs before Start on the first activation, so this flag lets Start build the view
	/// once and lets OnEnable refresh it only on later re-enables.
	/// </summary>
	private bool _isStarted;
	
	private void OnEnable ()
	{
		if (_isStarted) {
			UpdateView();
		}
	}

	private void Start() {
		if (!_isStarted) {
			UpdateView();
			_isStarted = true;
		}
	}
	
	private void UpdateView()
	{
		// Without a current mission nothing is shown, and the gem and coin totals are not handed
		// over either.
		if (UserMissionManager.CurrentMission == null) {
			return;
		}
		
		if (levelName != null) {
			levelName.GetComponent<UiTextFieldLocalize>().Key = LevelSettings.Instance.levelNameLocalizationKey;
		}

		// StartShow skips hidden rows, so a mission that is not counted never animates.
		saveAllMission.gameObject.SetActive(UserMissionManager.CurrentMission.countResques);
		killAllMission.gameObject.SetActive(UserMissionManager.CurrentMission.countMonkeyKills);
		stayUntouchedMission.gameObject.SetActive(UserMissionManager.CurrentMission.countUndamaged);
		
		if (UserMissionManager.IsLevelFinished) {
			// Counters start at 0 of the total, so the StartShow count-up begins from zero.
			saveAllMission.missionValues.text = string.Format ("{0}/{1}", "0", UserMissionManager.GetResquesNumberToMake().ToString());
			killAllMission.missionValues.text = string.Format ("{0}/{1}", "0", UserMissionManager.GetMonkeysToKillNumber().ToString());
			
			// A row already completed for this level shows its mark at once, with its Animator
			// disabled so it does not replay, and hides its stats and info button. StartShow then
			// skips it because the mark is active.
			if (UserMissionManager.IsResqueDragonsCompletedForThisLevel) {
				saveAllMission.missionCompleted.SetActive(true);
				saveAllStatsParent.SetActive(!saveAllMission.missionCompleted.activeSelf);
				saveAllMission.missionCompleted.GetComponent<Animator>().enabled = false;
				if (saveAllMission.infoButton!=null)  saveAllMission.infoButton.SetActive(false); 
			}
			if (UserMissionManager.IsMonkeyKillingCompletedForThisLevel) {
				killAllMission.missionCompleted.SetActive(true);
				killAllStatsParent.SetActive(!killAllMission.missionCompleted.activeSelf);
				killAllMission.missionCompleted.GetComponent<Animator>().enabled = false;
				if (killAllMission.infoButton != null) killAllMission.infoButton.SetActive(false); 
			}
			if (UserMissionManager.IsUndamagedCompletedForThisLevel) {
				stayUntouchedMission.missionCompleted.SetActive(true);
				stayUntouchedMission.missionCompleted.GetComponent<Animator>().enabled = false;
				if (stayUntouchedMission.infoButton != null) stayUntouchedMission.infoButton.SetActive(false); 
			}
			
			StartCoroutine(StartShow());
		} else {
			// Before the level ends, a row shows progress such as 3/5 only while it is not
			// completed; its info button follows the same rule.
			saveAllMission.missionCompleted.SetActive(UserMissionManager.IsResqueDragonsCompleted());
			saveAllStatsParent.SetActive(!saveAllMission.missionCompleted.activeSelf);
			if (saveAllStatsParent.activeSelf) {
	    		saveAllMission.missionValues.text = string.Format ("{0}/{1}", UserMissionManager.GetResquesNumberMade().ToString(),
	    		                                                   UserMissionManager.GetResquesNumberToMake().ToString());
			}
			
			if (saveAllMission.infoButton != null) saveAllMission.infoButton.SetActive(!saveAllMission.missionCompleted.gameObject.activeSelf); 
			
			killAllMission.missionCompleted.SetActive(UserMissionManager.IsMonkeyKillingCompleted());
			killAllStatsParent.SetActive(!killAllMission.missionCompleted.activeSelf);
			if (killAllStatsParent.activeSelf) {
				killAllMission.missionValues.text = string.Format ("{0}/{1}", UserMissionManager.GetMonkeysKilledNumber().ToString(),
				                                                   UserMissionManager.GetMonkeysToKillNumber().ToString());
			}
			
			if (killAllMission.infoButton != null) killAllMission.infoButton.SetActive(!killAllMission.missionCompleted.gameObject.activeSelf); 
			
			// The untouched row has no stats parent or counter, only the completed mark.
			stayUntouchedMission.missionCompleted.SetActive(UserMissionManager.IsUndamagedCompleted);
			
		}
		CollectedResourcesManager.Instance.gemsToAdd = Collectable.GemsCollected;
		CollectedResourcesManager.Instance.coinsToAdd = Collectable.CoinsColleceted;
	}


	private IEnumerator StartShow() {
		float currentTime = 0;
		yield return new WaitForSeconds(1);
		int missionsCompleteCount = 0;

		// Rows run strictly in the order rescue, kill, untouched. Each waits for the previous one
		// because every step yields, including on the nested coroutine.
		if (!saveAllMission.missionCompleted.gameObject.activeSelf
			&& saveAllMission.gameObject.activeSelf) {
			if (saveAllMission.infoButton != null) saveAllMission.infoButton.SetActive(!saveAllMission.missionCompleted.gameObject.activeSelf);
			saveAllMission.effect.SetActive(true);
			yield return StartCoroutine(ShowingText(saveAllMission, UserMissionManager.GetResquesNumberMade(),
			                              						UserMissionManager.GetResquesNumberToMake()));
			// The mark is chosen from the completion check only after the count-up ends, so a
			// passed row gets missionCompleted and a failed one missionFailed.
			saveAllMission.missionCompleted.SetActive(UserMissionManager.IsResqueDragonsCompleted());
			saveAllMission.missionFailed.SetActive(!saveAllMission.missionCompleted.activeSelf);

			currentTime = Time.realtimeSinceStartup;
			if (OnBadSaveAllCallback != null) OnBadSaveAllCallback(saveAllMission.missionCompleted.activeSelf, true);

			if (saveAllMission.missionCompleted.activeSelf) {
				Animator anim = saveAllMission.missionCompleted.GetComponent<Animator>();
				// Waits for the length of the completed mark's current animator state on layer 0,
				// plus 0.2 s, before the closing delay.
				yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + 0.2f);
			}
			
			// Failed rows linger longer before the closing event: 2.2 s against 0.5 s here, 3 s
			// against 1 s for kills, and 1.5 s against 0 for the untouched row.
			yield return new WaitForSeconds(saveAllMission.missionCompleted.activeSelf ? 0.5f : 2.2f);

			if (OnBadSaveAllCallback != null) OnBadSaveAllCallback(saveAllMission.missionCompleted.activeSelf, false);
		}

		if (!killAllMission.missionCompleted.gameObject.activeSelf
			&& killAllMission.gameObject.activeSelf) {
			if (killAllMission.infoButton != null) killAllMission.infoButton.SetActive(!killAllMission.missionCompleted.gameObject.activeSelf);
			killAllMission.effect.SetActive(true);
			yield return StartCoroutine(ShowingText(killAllMission, UserMissionManager.GetMonkeysKilledNumber(),
			                              						UserMissionManager.GetMonkeysToKillNumber()));
			killAllMission.missionCompleted.SetActive(UserMissionManager.IsMonkeyKillingCompleted());
			killAllMission.missionFailed.SetActive(!killAllMission.missionCompleted.activeSelf);
			
			currentTime = Time.realtimeSinceStartup;
			if (OnBadKillAllCallback != null) OnBadKillAllCallback(killAllMission.missionCompleted.activeSelf, true);

			if (killAllMission.missionCompleted.activeSelf) {
				Animator anim = killAllMission.missionCompleted.GetComponent<Animator>();
				yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + 0.2f);
			}
			yield return new WaitForSeconds(killAllMission.missionCompleted.activeSelf ? 1f : 3f);
			if (OnBadKillAllCallback != null) OnBadKillAllCallback(killAllMission.missionCompleted.activeSelf, false);
		}

		if (!stayUntouchedMission.missionCompleted.gameObject.activeSelf
			&& stayUntouchedMission.gameObject.activeSelf) {
			// The untouched row has no counter, so it waits only 0.1 s after the effect before
			// showing its result.
			currentTime = Time.realtimeSinceStartup;
			stayUntouchedMission.effect.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			stayUntouchedMission.missionCompleted.SetActive(UserMissionManager.IsUndamagedCompleted);
			stayUntouchedMission.missionFailed.SetActive(!stayUntouchedMission.missionCompleted.activeSelf);

			if (OnBadShieldCallback != null) OnBadShieldCallback(stayUntouchedMission.missionCompleted.activeSelf, true);

			if (stayUntouchedMission.missionCompleted.activeSelf) {
				Animator anim = stayUntouchedMission.missionCompleted.GetComponent<Animator>();
				yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + 0.2f);
			}
			
			yield return new WaitForSeconds(stayUntouchedMission.missionCompleted.activeSelf ? 0f : 1.5f);
			if (OnBadShieldCallback != null) OnBadShieldCallback(stayUntouchedMission.missionCompleted.activeSelf, false);
		}

		// A mission that is not active counts as done. For example, with only rescue active and
		// completed, the result is true.
		_allMissionsComplete = (UserMissionManager.IsUndamagedCompleted || !UserMissionManager.IsUndamagedActive)
							&& (UserMissionManager.IsMonkeyKillingCompleted() || !UserMissionManager.IsKillsCounterActive)
							&& (UserMissionManager.IsResqueDragonsCompleted() || !UserMissionManager.IsResqueActive);

		if (_allMissionsComplete && OnAllAnimationsCompletedWithCheckAllMissionsCompleted != null) OnAllAnimationsCompletedWithCheckAllMissionsCompleted();
        if (OnAllAnimationsCompleted != null) OnAllAnimationsCompleted();
		
	}

	/// <summary>
	/// Counts the row text from 0 up to target, shown as score/total, over about one second while
	/// the text is enlarged 1.5 times and bold.
	/// </summary>
	private IEnumerator ShowingText(MissionObjectUI missionUI, int target, int total) {
		LevelCanvasSounds.Instance.PlayLootRollSoundLevlEnd();
		int start = 0;
		int score = 0;
		float progress;
		missionUI.missionValues.rectTransform.localScale = Vector3.one * 1.5f;
		missionUI.missionValues.fontStyle = FontStyle.Bold;
		float timer = 0;
		float time = 1f;
		while (timer < time)
		{
			// The duration is one second, so elapsed time serves directly as the lerp fraction;
			// Mathf.Lerp clamps it to 0..1.
			progress = timer;
			
			// The cast truncates, so with target 8 the text reads 4/total at 0.5 s and shows the
			// exact 8 only after the loop.
			score = (int) Mathf.Lerp(start, target, progress);
			missionUI.missionValues.text = string.Format ("{0}/{1}", score, total);
			
			yield return null;
			
			// Advancing the timer after the yield makes the first frame always show 0.
			timer += Time.deltaTime;
		}
		// Restores the exact target, normal scale and normal font, then holds 0.2 s before
		// returning to StartShow.
		missionUI.missionValues.text = string.Format ("{0}/{1}", target.ToString(), total);
		missionUI.missionValues.rectTransform.localScale = Vector3.one;
		missionUI.missionValues.fontStyle = FontStyle.Normal;
		yield return new WaitForSeconds(0.2f);
	}
}
