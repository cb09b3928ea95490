/*
 * Pauses or resumes every DOTween tween on this transform when the first-level tutorial raises
 * GatesShouldBePaused; it listens only while enabled.
 */
using DG.Tweening;
using UnityEngine;

public class GatePausesForTutorial : MonoBehaviour
{
    private void OnEnable()
    {
        TutorialFirstLevelMainScript.GatesShouldBePaused -= DoPause;
        TutorialFirstLevelMainScript.GatesShouldBePaused += DoPause;
    }

    private void OnDisable()
    {
        TutorialFirstLevelMainScript.GatesShouldBePaused -= DoPause;
    }

    public void DoPause(bool isPaused)
    {
        if (isPaused)
            transform.DOPause();
        else
            transform.DOPlay();
    }
}
