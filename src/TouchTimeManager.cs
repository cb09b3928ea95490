/*
 * Slows game time while the control area is released and restores it while it is touched. Two
 * coroutines ease Time.timeScale over about timeSlowTime seconds. A booster activation cancels
 * both, snaps time back to 1 and ignores touches for the booster's duration. A menu pause freezes
 * the easing loops. Once no booster charges remain, the component unsubscribes from its three
 * events until it is enabled again. Slow-motion state is shown through colorForSlowMo and the
 * static TimeSlowed event.
 */
using System.Collections;
using UnityEngine;

public class TouchTimeManager : MonoBehaviour {

    public static event System.Action<bool> TimeSlowed;

    public bool enableTouchListening = true;

    public float timeSlowStartPause = 0.6f;
    public float timeSlowTime = 0.4f;
    public float slowedTimeValue = 0.3f;

    public GameObject colorForSlowMo;
    IEnumerator _timeSlow;
    IEnumerator _timeSpeed;

    bool _isTouchListeningBlocked = false;

    bool isGameOnPaseFromMenu = false;

    bool _allAmmoIsWaisted = false;

    void OnEnable()
    {
        TouchSupport.ControlAreaTouchedUntouched += TouchSupport_ControlAreaTouchedUntouched;
        CharacterBoostersCanvas.BoosterActivated += CharacterBoostersOnBoosterActivated;
        GameMenuBehavior.Paused += GameMenuBehaviorOnPaused;
    }

    void OnDisable()
    {
        TouchSupport.ControlAreaTouchedUntouched -= TouchSupport_ControlAreaTouchedUntouched;
        CharacterBoostersCanvas.BoosterActivated -= CharacterBoostersOnBoosterActivated;
        GameMenuBehavior.Paused -= GameMenuBehaviorOnPaused;
    }

    void TouchSupport_ControlAreaTouchedUntouched(bool touched)
    {
        if (!enableTouchListening) { return; }
        if (_isTouchListeningBlocked) return;
        // && binds tighter than ||, so this quits when neither Fury nor FireWave is unlocked, or
        // when all three charge counts are zero.
        if ((!BoosterManager.Instance.IsFuryUnlocked && !BoosterManager.Instance.IsFireWaveUnlocked) ||
            BoosterManager.Instance.FuryCharges == 0 && BoosterManager.Instance.FireWaveCharges == 0 && BoosterManager.Instance.IceWaveCharges == 0)
        {
            TouchSupport.ControlAreaTouchedUntouched -= TouchSupport_ControlAreaTouchedUntouched;
            CharacterBoostersCanvas.BoosterActivated -= CharacterBoostersOnBoosterActivated;
            GameMenuBehavior.Paused -= GameMenuBehaviorOnPaused;
            _allAmmoIsWaisted = true;
            return;
        } 
        // A release (touched false) starts the slow coroutine and stops any speed-up, while a
        // touch does the reverse.
        SlowTime(!touched);
        SpeedTime(touched);        
    }

    void SlowTime(bool val)
    {
        if (val)
        {
            _timeSlow = TimeSlowCourutine();
            StartCoroutine(_timeSlow);
        }
        else if( _timeSlow != null)
        {
            StopCoroutine(_timeSlow);
            _timeSlow = null;
        }
    }

    void SpeedTime(bool val)
    {
        if (val)
        {
            _timeSpeed = TimeSpeedCourutine();
            StartCoroutine(_timeSpeed);
        }
        else if (_timeSpeed != null)
        {
            StopCoroutine(_timeSpeed);
            _timeSpeed = null;
        }
    }

    // все по курутинам хз как лучше 
    IEnumerator TimeSlowCourutine ()
    {
        // WaitForSeconds counts scaled time, so a touch before this pause ends cancels the
        // coroutine and no slowdown happens.
        yield return new WaitForSeconds(timeSlowStartPause);
        float counter = timeSlowTime;
        while (counter > 0)
        {
            yield return new WaitForEndOfFrame();
            // While the menu pause is on, the loop keeps yielding without advancing counter, so
            // easing resumes where it stopped.
            if (isGameOnPaseFromMenu)
            {
                continue;
            }
            // Time.deltaTime is scaled, so the loop lasts longer in real time as timeScale drops.
            counter -= Time.deltaTime;
            // The factor counter/timeSlowTime shrinks toward 0. With 0.4 s, slowedTimeValue 0.3
            // and 0.1 s frames, timeScale goes 1 → 0.475 → 0.3875 → about 0.366, and the last step
            // at factor 0 leaves it there.
            Time.timeScale = Mathf.Lerp(Time.timeScale, slowedTimeValue, counter / timeSlowTime);
            // Visuals and the TimeSlowed(true) event are sent on every frame once the factor falls
            // below 0.85.
            if (counter / timeSlowTime < 0.85) { SetSlowMoObjects(true); }
        }
    }

    void InstantTimeSpeedUp(bool isSpeedGoingUp)
    {
        Time.timeScale = isSpeedGoingUp ? 1 : slowedTimeValue;
    }

    IEnumerator TimeSpeedCourutine()
    {
        // Slow-motion visuals turn off at the touch, before time has eased back to 1.
        SetSlowMoObjects(false);
        float counter = timeSlowTime;
        while (counter>0)
        {
            yield return new WaitForEndOfFrame();
            if (isGameOnPaseFromMenu)
            {
                continue;
            }
            counter -= Time.deltaTime;
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1, counter / timeSlowTime);
        }
    }

    void SendSlowedMessage(bool val)
    {
        if (TimeSlowed != null)
        {
            TimeSlowed(val);
        }
    }

    void SetSlowMoObjects(bool isSlowed)
    {
        colorForSlowMo.SetActive(isSlowed);
        SendSlowedMessage(isSlowed);
    }
    void CharacterBoostersOnBoosterActivated(float time)
    {
        // Both coroutines are stopped before timeScale is forced to 1, so neither can pull it away
        // again during the booster.
        SlowTime(false);
        SpeedTime(false);
        InstantTimeSpeedUp(true);
        SetSlowMoObjects(false);
        StartCoroutine(WaitAfterBoosterActivated(time));
    }

    IEnumerator WaitAfterBoosterActivated(float waitTime)
    {
        // Touch events arriving during waitTime are dropped, not queued.
        _isTouchListeningBlocked = true;
        yield return new WaitForSeconds(waitTime);
        _isTouchListeningBlocked = false;

        // If the control area is still held when the block ends, time stays normal. Otherwise slow
        // motion restarts only while some charge remains.
        if (TouchSupport.ControllAreaPressed)
        {
            yield break;
        }
        else
        {
            if (BoosterManager.Instance.FuryCharges>0 || BoosterManager.Instance.FireWaveCharges>0 || BoosterManager.Instance.IceWaveCharges>0)
            {
                SlowTime(true);
            }
        }
    }

    void GameMenuBehaviorOnPaused (bool isPaused)
    {
        isGameOnPaseFromMenu = isPaused;
    }

}
