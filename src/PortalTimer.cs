/*
 * Keeps a portal's countdown start time in PlayerPrefs, under the timer type's key plus the portal
 * object's name. A coroutine updates the text and fill once a second while the current UTC time
 * lies between that start and the start plus the type's duration. When that window closes, the
 * coroutine raises TimerCountDownFinished and calls the portal's OnPortalTimerDone. InitTimer
 * should run before any read, because a missing key is otherwise filled with DateTime.MaxValue,
 * which keeps the countdown idle.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PortalTimer : MonoBehaviour
{
    public TimerType timerType;
    public Text timerText;
    public Image timerSlider;
    public GameObject visualRoot;
    public PortalToLevel portal;

    private Coroutine _countDown;
    public static event Action TimerCountDownFinished;

    private string _prefsKey
    {
        get
        {
            return timerType.PlayerPrefsKey; 
        }
    }

    public System.Boolean isTimerCountDownNeeded
    {
        get
        {
            // This is true only while the elapsed seconds are strictly between 0 and the duration.
            // A start time in the future, or the MaxValue default, gives false.
            return System.DateTime.UtcNow.Subtract(countDownStartedTime).TotalSeconds > 0 &&
                   System.DateTime.UtcNow.Subtract(countDownStartedTime).TotalSeconds <
                   timerType.GetTimeForPortalInSeconds(portal);
        }
    }

    private System.DateTime countDownStartedTime
    {
        get
        {
           if (PlayerPrefs.HasKey(_prefsKey + portal.gameObject.name) == false)
            {
                PlayerPrefs.SetString(_prefsKey + portal.gameObject.name,System.DateTime.MaxValue.ToString(CultureInfo.InvariantCulture));
            }
           return System.DateTime.Parse(PlayerPrefs.GetString(_prefsKey + portal.gameObject.name), CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString(_prefsKey + portal.gameObject.name, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public void InitTimer()
    {
        if (PlayerPrefs.HasKey(_prefsKey + portal.gameObject.name) == false)
        {
            // On first run, the stored start is shifted forward by PreviousPortalWorkingTime
            // seconds, so the window opens only after that delay.
            PlayerPrefs.SetString(_prefsKey + portal.gameObject.name, System.DateTime.UtcNow.AddSeconds(portal.PreviousPortalWorkingTime).ToString(CultureInfo.InvariantCulture));
        }
    }

    public System.Boolean CheckTimerIfNeeded()
    {
        return isTimerCountDownNeeded;
    }

    public void StartTimer()
    {
        ShowTimer(true);
    }

    public void ShowTimer(Boolean isToShow)
    {
        visualRoot.SetActive(isToShow);
        StartCountDown(isToShow);
    }

    private void StartCountDown(Boolean isStart)
    {
        // Any running countdown is stopped first, so showing the timer twice never leaves two
        // coroutines updating the same text.
        StopCoroutine();

        if (isStart)
        {
            _countDown = StartCoroutine(timerCountDown());
        }
    }

    private void StopCoroutine()
    {
        if (_countDown != null)
        {
            StopCoroutine(_countDown);
        }
    }

    private IEnumerator timerCountDown()
    {
        System.DateTime targetDateTime = countDownStartedTime.AddSeconds(timerType.GetTimeForPortalInSeconds(portal));

        while (isTimerCountDownNeeded)
        {
            TimeSpan countDown = targetDateTime.Subtract(System.DateTime.UtcNow);
            timerText.text = string.Format("{0:00}:{1:00}:{2:00}", countDown.Hours, countDown.Minutes, countDown.Seconds);
            // The fill is the remaining fraction of the duration: 900 of 1800 seconds left gives
            // 0.5.
            timerSlider.fillAmount = (float) countDown.TotalSeconds / timerType.GetTimeForPortalInSeconds(portal);
            yield return new WaitForSeconds(1f);
        }

        _countDown = null;
        HideTimer();
    }

    private void HideTimer()
    {
        if (TimerCountDownFinished != null)
        {
            TimerCountDownFinished.Invoke();
        }
        ShowTimer(false);
        portal.OnPortalTimerDone(timerType.IsToShowPortalOffAnimation);
    }

    public void TotalResetTimer()
    {
        PlayerPrefs.DeleteKey(_prefsKey + portal.gameObject.name);
    }

    public Int32 GetRestTime(Int32 combinedTimeForAllTimers)
    {
        // Elapsed seconds are wrapped into the combined cycle: 4000 seconds elapsed with a
        // 3600-second cycle gives 400.
        return (Int32)System.DateTime.UtcNow.Subtract(countDownStartedTime).TotalSeconds % combinedTimeForAllTimers; 
    }

    public void ResetTimer(DateTime newDate)
    {
        countDownStartedTime = newDate;
    }
}
