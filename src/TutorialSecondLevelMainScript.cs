/*
 * Shows a one-time booster-buying sketch and then an arrow, once a fireball warrior cage is both
 * saved and opened. The check decodes saved cage statistics from PlayerPrefs. Closing the sketch
 * shows the arrow, and buying a fire wave hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialSecondLevelMainScript : MonoBehaviour
{
	public TutorialScetch tutorialSketch;

	public GameObject boosterArrow;

	void OnEnable()
	{
		// Without an arrow assigned nothing runs, not even the Closed subscription.
		if(!boosterArrow) return;
		boosterArrow.SetActive(false);

		// GetInt returns 0 for a missing key, so the sketch can show until ShowSketch stores 1.
		if (PlayerPrefs.GetInt("BoosterBuyTutorialShown") == 0 && CheckIfDragonSavedAndOpenedInMountain())
		{
			Invoke("ShowSketch", 0.8f);
			// Removing before adding keeps repeated enables from stacking handlers.
			BoosterManagerUI.OnFireWaveBuyCallback -= BoosterManagerOnOnFireWaveBoght;
			BoosterManagerUI.OnFireWaveBuyCallback += BoosterManagerOnOnFireWaveBoght;
		}

		tutorialSketch.Closed += TutorialSketch_Closed;
	}

	void OnDisable()
	{
		tutorialSketch.Closed -= TutorialSketch_Closed;
		BoosterManagerUI.OnFireWaveBuyCallback -= BoosterManagerOnOnFireWaveBoght;
	}

	void TutorialSketch_Closed()
	{
		tutorialSketch.gameObject.SetActive(false);
		boosterArrow.SetActive(true);
	}

	private void ShowSketch()
	{
		// The flag is stored as the sketch opens, so it will not show again even if the player
		// leaves before closing it.
		PlayerPrefs.SetInt("BoosterBuyTutorialShown", 1);
		tutorialSketch.gameObject.SetActive(true);
		tutorialSketch.ChangeState(6);
	}

	private void BoosterManagerOnOnFireWaveBoght()
	{
		BoosterManagerUI.OnFireWaveBuyCallback -= BoosterManagerOnOnFireWaveBoght;
		boosterArrow.SetActive(false);
	}

	/// <summary>
	/// Scans every list of the decoded dictionary and returns true at the first WARRIOR_FIREBALL
	/// cage whose isSaved and isOpened both equal 1. A null or empty dictionary gives false.
	/// </summary>
	private bool CheckIfDragonSavedAndOpenedInMountain()
	{
		var mountainDragonCages = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));
		if (mountainDragonCages == null || mountainDragonCages.Keys.Count == 0) return false;

		foreach (var mountainDragonCagesKey in mountainDragonCages)
		{
			var dragonCages = mountainDragonCagesKey.Value;
			for (int i = 0; i < dragonCages.Count; i++)
			{
				if (dragonCages[i].cageType == CageType.WARRIOR_FIREBALL)
				{
					if (dragonCages[i].isSaved == 1 && dragonCages[i].isOpened == 1)
						return true;
				}
			}
		}
		return false;
	}
}
