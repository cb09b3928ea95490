/*
 * Moves a gear image from its start point onto a target over a set duration, first holding its
 * legacy Animation frozen while a tutorial flag is set. On each enable the gear is put back at
 * anchored position zero and subscribed to two events, opening the mountain and skipping medals,
 * either of which destroys the whole object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MedalToGate : MonoBehaviour
{
    public float duration;
    public RectTransform gearTransform;
    public RectTransform targetTransform;
    public Image gearImage;

	[HideInInspector]
	public TutorialListenForMedalCanFly tutorialStopFlag;

    private void OnEnable()
    {
        gearTransform.anchoredPosition = Vector2.zero;
        // Removing before adding keeps one subscription even if OnEnable runs twice without
        // OnDisable.
        MainMenuBehavior.OnMountainOpened -= DestroyIfWentOutOfLevelSelector;
        MainMenuBehavior.OnMountainOpened += DestroyIfWentOutOfLevelSelector;
        ButtonToScipButtonToScipMedals.SkipMedalsClick -= DestroyIfWentOutOfLevelSelector;
        ButtonToScipButtonToScipMedals.SkipMedalsClick += DestroyIfWentOutOfLevelSelector;
    }

    private void OnDisable()
    {
        MainMenuBehavior.OnMountainOpened -= DestroyIfWentOutOfLevelSelector;
        ButtonToScipButtonToScipMedals.SkipMedalsClick -= DestroyIfWentOutOfLevelSelector;
    }

    private IEnumerator MoveMedalToGate()
    {
		// Sets every animation state's speed to 0 each frame for as long as the flag is set, then
		// restores speed 1; with no flag object the wait is skipped.
		while (tutorialStopFlag != null && tutorialStopFlag.isMedalsStopedAfterAppearOnScreenWaitingForTutorialModalEnd)
		{
			foreach (AnimationState anim in GetComponent<Animation>())
			{
				anim.speed = 0;
			}
			yield return null;
		}
		foreach (AnimationState anim in GetComponent<Animation>())
		{
			anim.speed = 1;
		}


        var timer = 0f;
        var startPos = gearTransform.position;
        // The start point is fixed but the target is read each frame, so a moving target is
        // followed. Progress is timer / duration clamped to 0..1; the loop stops within 1 unit,
        // and the last line snaps the gear exactly onto the target.
        while (Vector3.Distance(gearTransform.position,targetTransform.position) > 1f)
        {
            timer += Time.deltaTime;
            gearTransform.position = Vector3.Lerp(startPos, targetTransform.position, Mathf.Clamp01(timer/duration));
            yield return null;
        }
        gearTransform.position = targetTransform.position;
    }

    private void DestroyIfWentOutOfLevelSelector()
    {
        Destroy(gameObject);
    }
}
