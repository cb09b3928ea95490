/*
 * Sets Time.timeScale for the whole game: a pause while a panel is shown, normal speed again, and
 * the short slow motion of a monkey fatality, which follows its presentation's curve in real time.
 * A pause holds the slow motion's scale until it is lifted.
 */
using DG.Tweening;
using UnityEngine;

public static class TimeManager
{
    private static bool _isPaused;
    private static float _scaleWhenRunning = 1f;
    private static Tweener _fatalityTween;

    public static void RefreshTimeScale()
    {
        KillFatality();
        _isPaused = false;
        SetRunningScale(1f);
    }

    public static void PauseTimeScale()
    {
        _isPaused = true;
        Time.timeScale = 0f;
    }

    public static void UnPauseTimeScale()
    {
        _isPaused = false;
        Time.timeScale = _scaleWhenRunning;
    }

    /// <summary>
    /// Slows time by slowTimeValue times the curve, over slowTimeLength real seconds, then back to 1.
    /// </summary>
    public static void SlowTimeScaleForFatality(FatalityPresentation presentation)
    {
        KillFatality();
        _fatalityTween = DOTween.To(() => 0f,
                progress => SetRunningScale(1f - presentation.slowTimeValue * presentation.timeSlowingCurve.Evaluate(progress)),
                1f, presentation.slowTimeLength)
            .SetEase(Ease.Linear)
            .SetUpdate(UpdateType.Normal, true)
            .OnComplete(() => SetRunningScale(1f));
    }

    private static void KillFatality()
    {
        if (_fatalityTween != null)
        {
            _fatalityTween.Kill();
            _fatalityTween = null;
        }
    }

    private static void SetRunningScale(float scale)
    {
        _scaleWhenRunning = scale;
        if (!_isPaused)
        {
            Time.timeScale = scale;
        }
    }
}
