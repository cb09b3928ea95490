/*
 * Shows the gates sketch (state 5) once: after a 0.7 s delay unless the completion flag is 1, and
 * it sets that flag when the sketch closes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TutorialForGatesInMap : MonoBehaviour {

	public TutorialScetch tutorialScetch;
	
	public void ShowGatesTutorialAfterZoom()
	{
		if (PlayerPrefs.GetInt(@"TutorForGatesInMapComplete",0) == 1)
			return;
		Invoke("ShowTutor",0.7f);
	}

	private void ShowTutor()
	{
		tutorialScetch.gameObject.SetActive(true);
		tutorialScetch.ChangeState(5);
		// The handler is added after opening and removed on close, so each showing handles exactly
		// one close.
		tutorialScetch.Closed += CloseTutorialWindow;
	}

	private void CloseTutorialWindow()
	{
		PlayerPrefs.SetInt(@"TutorForGatesInMapComplete",1);
		tutorialScetch.Closed -= CloseTutorialWindow;
		tutorialScetch.gameObject.SetActive(false);
	}
}
