/*
 * Runs a cooldown between map mini-games, stored as a UTC start time in PlayerPrefs so it survives
 * scene loads. StartTimer records the start and shows the timer, while CheckAndShowTimerIfNeeded
 * resumes it if the stored time is still within totalTimeToWaitSeconds. A coroutine updates the
 * text and fill once per second until the window ends, then raises TimerCountDownFinished and
 * hides the visuals.
 */
using Stores;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class MapMiniGameTimer : MonoBehaviour
{
    public Text timerText;
    public Image timerSlider;
    public GameObject visualRoot;

    public float totalTimeToWaitSeconds = 1200f;
    private Coroutine _countDown;

    public static event Action TimerCountDownFinished;

    public bool isTimerCountDownNeeded
    {
        get
        {
          // True only while a start time exists and fewer than totalTimeToWaitSeconds have passed;
          // with the default 1200 s, a start 300 s ago gives true.
          return  PlayerPrefs.HasKey("TimerCountDownStartedTime") && DateTime.UtcNow.Subtract(countDownStartedTime).TotalSeconds < totalTimeToWaitSeconds;
        }
    }

    private DateTime countDownStartedTime
    {
        get
        {
            return DateTime.Parse(PlayerPrefs.GetString("TimerCountDownStartedTime"), CultureInfo.InvariantCulture);
        }

        set
        {
            // Stores the current UTC time in invariant culture so that the getter's invariant
            // parse can read it back; the assigned value itself is not used.
            PlayerPrefs.SetString("TimerCountDownStartedTime", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
        }
    }

    private void OnEnable()
    {

    }

    //происходит после перехода на уровень
    public bool CheckAndShowTimerIfNeeded()
    {
        if (isTimerCountDownNeeded)
        {
            ShowTimer(true);
        }

        return isTimerCountDownNeeded;
    }


    //происходит после того как мг завершится
    public void StartTimer()
    {
        countDownStartedTime = DateTime.UtcNow;
        ShowTimer(true);
    }

    public void ShowTimer(bool isToShow)
    {
        visualRoot.SetActive(isToShow);
        StartCountDown(isToShow);
    }

    private void StartCountDown(bool isStart)
    {
        // Any running countdown is stopped first, so two loops never update the same UI.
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
        DateTime targetDateTime = countDownStartedTime.AddSeconds(totalTimeToWaitSeconds);

        while (isTimerCountDownNeeded)
        {
            TimeSpan countDown = targetDateTime.Subtract(DateTime.UtcNow);

            // Example: with 900 s left the text shows "15:00" and the fill is 900 / 1200 = 0.75.
            timerText.text = string.Format("{0:00}:{1:00}", countDown.Minutes, countDown.Seconds);
            timerSlider.fillAmount = (float)countDown.TotalSeconds / totalTimeToWaitSeconds;

            yield return new WaitForSeconds(1f);
        }

        // Cleared before HideTimer, so the StopCoroutine call inside ShowTimer(false) does not try
        // to stop this coroutine while it is running.
        _countDown = null;
        HideTimer();
    }

    private void HideTimer()
    {
        if (TimerCountDownFinished != null)
        {
            TimerCountDownFinished();
        }

        ShowTimer(false);
    }
}
