/*
 * Drives a dragon's Animator from the timer and cage events of two cage breakers, and lets the
 * player watch an ad to change running timers. Starting a timer sets CanHelp on and opening a cage
 * sets it off. ShowAds hands two callbacks to the ad controller. On success, OnAdsShown picks a
 * Help value and calls MinusTwoHour 1.8 seconds later, which updates each running timer and copies
 * its total into the cage info.
 */
using UnityEngine;

public class AdsDragonBehavior : MonoBehaviour
{
	public SmithCageBreaker breakerCenter;
	public SmithCageBreaker breakerLeft;

	private Animator _dragonAnimator;

	/// <summary>
	/// Hashes are computed once per instance, so the SetBool and SetInteger calls skip the string
	/// lookup.
	/// </summary>
	private int _canHelpHash = Animator.StringToHash("CanHelp");
	private int _helpHash = Animator.StringToHash("Help");

	/// <summary>
	/// When set, timer and cage events leave CanHelp untouched, but the ad path still runs.
	/// </summary>
	public bool ignoreTimerForTutorial;

	void OnEnable()
	{
		breakerCenter.OnTimerActivated += OnTimerActivated;
		breakerCenter.OnCageHasBeenOpened += OnCageHasBeenOpened;

		breakerLeft.OnTimerActivated += OnTimerActivated;
		breakerLeft.OnCageHasBeenOpened += OnCageHasBeenOpened;
	}

	void OnDisable()
	{
		breakerCenter.OnTimerActivated -= OnTimerActivated;
		breakerCenter.OnCageHasBeenOpened -= OnCageHasBeenOpened;

		breakerLeft.OnTimerActivated -= OnTimerActivated;
		breakerLeft.OnCageHasBeenOpened -= OnCageHasBeenOpened;
	}
	void Awake()
	{
		_dragonAnimator = GetComponent<Animator>();
	}

	void OnTimerActivated()
	{
		if(ignoreTimerForTutorial) return;
		_dragonAnimator.SetBool(_canHelpHash, true);
	}

	void OnCageHasBeenOpened(DragonCageInfo dragonCage)
	{
		if (ignoreTimerForTutorial) return;
		_dragonAnimator.SetBool(_canHelpHash, false);
	}

	public void ShowAds()
	{
		AdsController.Instance.ShowAds(OnAdsShown, OnAdsError);
		Amplitude.Instance.logEvent("Ad1");
	}

	private void OnAdsShown()
	{
		// Help is 0 while the center timer runs and 1 otherwise; for example, only the left timer
		// running gives 1.
		_dragonAnimator.SetInteger(_helpHash, breakerCenter.IsTimerOn ? 0 : 1);

		// Called by name, so renaming MinusTwoHour breaks this delayed call without a compile
		// error.
		Invoke("MinusTwoHour", 1.8f);
		Amplitude.Instance.logEvent("Adskip");
	}

	void OnAdsError()
	{
		InAppManager.Instance.ShowAdsErrorPanel(null);
	}

	public void MinusTwoHour()
	{
		if (breakerCenter.IsTimerOn)
		{
			breakerCenter.timerObject.TimerAnimator.Play("TimerMagic");
			breakerCenter.timerObject.ChangeStartTime(2);
			breakerCenter.cageInfo.timeToOpen = breakerCenter.timerObject.totalTime;
		}

		if (breakerLeft.IsTimerOn)
		{
			breakerLeft.timerObject.TimerAnimator.Play("TimerMagic");
			breakerLeft.timerObject.ChangeStartTime(2);
			breakerLeft.cageInfo.timeToOpen = breakerLeft.timerObject.totalTime;
		}
		// CanHelp stays on only while neither timer object reports opened. Help is then reset to
		// -1.
		_dragonAnimator.SetBool(_canHelpHash, !breakerLeft.timerObject.IsOpened && !breakerCenter.timerObject.IsOpened);
		_dragonAnimator.SetInteger(_helpHash, -1);
	}
}
