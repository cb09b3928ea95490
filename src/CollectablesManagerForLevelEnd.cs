/*
 * Copies this level's collected gem and coin counts into the shared resource manager, then raises
 * SaveLevelDataRequest for any subscribers.
 */
using System;
using UnityEngine;

public class CollectablesManagerForLevelEnd : MonoBehaviour
{
	public static event Action SaveLevelDataRequest;

	public void SaveProgressForEnrollmentInLevelSelector()
	{
		CollectedResourcesManager.Instance.gemsToAdd = Collectable.GemsCollected;
		CollectedResourcesManager.Instance.coinsToAdd = Collectable.CoinsColleceted;
		if (SaveLevelDataRequest != null)
		{
			SaveLevelDataRequest();
		}
	}
}
