/*
 * Counts down a cage timer on screen and keeps its start time in PlayerPrefs under the
 * GameObject's name, so the countdown continues across disabling and restarts. On enable,
 * GetTimerTime loads any saved start time and sets the initial text and cost, then the TimerOn
 * coroutine recomputes the elapsed seconds every frame and refreshes Coef and the text. Once
 * totalTime has passed, it waits for the current animator state plus one second and raises
 * OnTimeIsOver. On disable the start time is saved, unless DeleteTimerTime has cleared the cage
 * flag since the last enable.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CageTimerUI : MonoBehaviour
{
    public Text timerText;
    public Text speedUpCostText;
    public Image timerSlider;
    public int totalTime;
    public int timeForChangeCost = 900;
    public int changeCostAmount = 125;
    private int _speedUpCost;
    private int _coef;
    private TimeSpan _timeSpan;
    private Animator _timerAnimator;
    private DateTime _startTime = DateTime.MinValue;
    private bool _hasCage;
    private bool _isFreeToOpen;
    
    public GameObject freeSpeedUpPlate;

    public int SpeedUpCost
    {
        // The base cost drops by changeCostAmount per Coef step: with totalTime 3600,
        // changeCostAmount 125 and timeForChangeCost 900, the base is 500, and after 1800 s Coef
        // is 2, giving 250.
        get { return _speedUpCost - Coef * changeCostAmount; }
        set
        {
            if (_speedUpCost != value)
                _speedUpCost = value;
        }
    }

    public bool IsOpened { get; set; }

    public int Coef
    {
        get { return _coef; }
        set
        {
            if (_coef != value)
            {
                _coef = value;
                // The text is rewritten only when the step changes, so TimerOn can assign Coef
                // every frame cheaply.
                speedUpCostText.text = SpeedUpCost.ToString();
            }
        }
    }

    public Animator TimerAnimator
    {
        get { return _timerAnimator; }
    }

    public bool IsTimerCageIsFreeToOpen
    {
        get { return _isFreeToOpen; }
        set
        {
            _isFreeToOpen = value;
            if (freeSpeedUpPlate)
                freeSpeedUpPlate.SetActive(value: value);
        }
    }

    public event Action OnTimeIsOver;

    private void OnEnable()
    {
        IsOpened = false;
        _timerAnimator = GetComponent<Animator>();
        speedUpCostText.text = SpeedUpCost.ToString();
        // This must run before TimerOn so that a saved _startTime is used instead of starting a
        // fresh countdown.
        GetTimerTime();
        StartCoroutine(TimerOn());
        _hasCage = true;
    }

    private void OnDisable()
    {
        if (_hasCage)
            SetTimerTime();
        else
            _startTime = DateTime.MinValue;
    }

    private IEnumerator TimerOn()
    {
        // MinValue means no start time was loaded, so the countdown begins now and is saved at
        // once.
        if (_startTime == DateTime.MinValue)
        {
            _startTime = DateTime.Now;
            SetTimerTime();
        }

        var elapsed = DateTime.Now.Subtract(_startTime);
        while (elapsed.TotalSeconds < totalTime)
        {
            // The cast applies to the seconds before the integer division: 1000 s elapsed with 900
            // per step gives Coef 1.
            Coef = (int) elapsed.TotalSeconds / timeForChangeCost;
            UpdateTimerText(totalTime - (int) elapsed.TotalSeconds);
            elapsed = DateTime.Now.Subtract(_startTime);
            yield return null;
        }

        UpdateTimerText(0);
        // The delay lets the current animation finish before listeners are told the time is over.
        yield return new WaitForSeconds(TimerAnimator.GetCurrentAnimatorStateInfo(0).length + 1);

        if (OnTimeIsOver != null)
            OnTimeIsOver();
    }

    private void UpdateTimerText(double time)
    {
        // Whole seconds from TimerOn print as hh:mm:ss, while GetTimerTime can pass fractional or
        // negative values.
        _timeSpan = TimeSpan.FromSeconds(time);
        timerText.text = _timeSpan.ToString();
    }

    private void UpdateSpeedUpPrice(double time)
    {
        SpeedUpCost = totalTime * changeCostAmount / timeForChangeCost;
        int coef = (int) time / timeForChangeCost;
        // At least one step is applied here: with a 500 base this shows 375 until TimerOn's first
        // frame sets Coef from the real elapsed time.
        if (coef < 1)
            coef = 1;

        Coef = coef;
    }

    private void InitTmerCounterAndPrice(double time)
    {
        UpdateTimerText(time);
        UpdateSpeedUpPrice(time);
    }

    private void GetTimerTime()
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(name)))
        {
            // Invariant culture matches the format written by SetTimerTime.
            _startTime = DateTime.Parse(PlayerPrefs.GetString(name), CultureInfo.InvariantCulture);
            InitTmerCounterAndPrice(totalTime - DateTime.Now.Subtract(_startTime).TotalSeconds);
        }
        else
        {
            InitTmerCounterAndPrice(totalTime);
        }
    }

    private void SetTimerTime()
    {
        PlayerPrefs.SetString(name, _startTime.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    public void DeleteTimerTime()
    {
        _hasCage = false;
        PlayerPrefs.DeleteKey(name);
        PlayerPrefs.Save();
    }

    public void ChangeStartTime(int hoursCount)
    {
        // Moving the start back by hoursCount brings the end closer, and IsOpened reports whether
        // that already reaches totalTime.
        _startTime = _startTime.AddHours(-hoursCount);
        IsOpened = DateTime.Now.Subtract(_startTime).TotalSeconds >= totalTime;
    }

    /// <summary>
    /// Only reads the saved start time without loading it into _startTime, and returns false when
    /// nothing is saved.
    /// </summary>
    public bool SetTimerForShowAndCheckIfTimeAlreadyExpired(int cageTimeToOpen)
    {
        totalTime = cageTimeToOpen;
        if (!string.IsNullOrEmpty( PlayerPrefs.GetString(name)))
        {
            var startTimeNotTimeOpened = DateTime.Parse(PlayerPrefs.GetString(name), CultureInfo.InvariantCulture);
            return totalTime - DateTime.Now.Subtract(startTimeNotTimeOpened).TotalSeconds <= 0;
        }
        return false;
    }
}
