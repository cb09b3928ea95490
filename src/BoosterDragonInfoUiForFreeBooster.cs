/*
 * On every enable, deactivates one set of objects and then activates another, skipping a null
 * array.
 */
using UnityEngine;

public class BoosterDragonInfoUiForFreeBooster : MonoBehaviour
{
	public GameObject[] objectsToSwitchOff;
	public GameObject[] objectsToSwitchOn;

	void OnEnable () 
	{
		if (objectsToSwitchOff != null)
		{
			for (int i = 0; i < objectsToSwitchOff.Length; i++)
			{
				objectsToSwitchOff[i].SetActive(false);
			}
		}

		// Runs second, so an object listed in both arrays ends up active.
		if (objectsToSwitchOn != null)
		{
			for (int i = 0; i < objectsToSwitchOn.Length; i++)
			{
				objectsToSwitchOn[i].SetActive(true);
			}
		}
	}
}
