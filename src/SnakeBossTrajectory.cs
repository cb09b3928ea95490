/*
 * Holds one screen-crossing path for the boss and flashes its alarm sign for a given time;
 * enabling the object always hides the sign first.
 */
using UnityEngine;
using System.Collections;

public class SnakeBossTrajectory : MonoBehaviour
{
	public Transform startPoint;
	public Transform finishPoint;
	public GameObject alarmSign;

	public void ShowAlarmSign(float timeToShow)
	{
		StartCoroutine(SignShowing(timeToShow));
	}

	IEnumerator SignShowing(float time)
	{
		alarmSign.SetActive(true);
		yield return new WaitForSeconds(time);
		alarmSign.SetActive(false);
	}

	void OnEnable()
	{
		alarmSign.SetActive(false);
	}
}
