/*
 * A smith on the mountain who breaks cages open. A cage dropped on its DropZone, or found there
 * again when the mountain loads, becomes its cageInfo and starts its CageTimerUI, unless the time
 * saved for that timer has already run out. When the timer ends, or the player pays coins to speed
 * it up (nothing for a cage that is free to open), the cage is opened: the timer is cleared and
 * hidden and the cage plays "Crack"; its animation then breaks it, which pays the cage's coins
 * bonus, and sends the dragon to its hill slot. The smith keeps its cage in PlayerPrefs under its
 * timer's name + "Cage", so a loading inventory puts a dropped cage back on the same smith.
 */
using System;
using UnityEngine;

public class SmithCageBreaker : MonoBehaviour
{
    public DragonCageInfo cageInfo;
    public DropZone dropZone;
    public CageTimerUI timerObject;

    public event Action OnTimerActivated;
    public event Action<DragonCageInfo> OnCageHasBeenOpened;
    public event Action<DragonCageInfo> OnCageHasBeenDropped;
    public event Action OnCageSpeedUpCallback;

    public bool IsTimerOn { get; private set; }

    private string CageKey
    {
        get { return timerObject.name + "Cage"; }
    }

    private void Awake()
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(CageKey)))
        {
            cageInfo = Tiny.Json.Decode<DragonCageInfo>(PlayerPrefs.GetString(CageKey));
        }
    }

    private void OnEnable()
    {
        dropZone.OnCageDropped += OnCageDropped;
        timerObject.OnTimeIsOver += OpenCage;
    }

    private void OnDisable()
    {
        dropZone.OnCageDropped -= OnCageDropped;
        timerObject.OnTimeIsOver -= OpenCage;
    }

    private void OnCageDropped(int timeToOpen)
    {
        cageInfo = dropZone.cage.cageInfo;
        PlayerPrefs.SetString(CageKey, Tiny.Json.Encode(cageInfo));
        PlayerPrefs.Save();

        if (OnCageHasBeenDropped != null)
        {
            OnCageHasBeenDropped(cageInfo);
        }

        if (timerObject.SetTimerForShowAndCheckIfTimeAlreadyExpired(timeToOpen))
        {
            OpenCage();
            return;
        }

        timerObject.IsTimerCageIsFreeToOpen = cageInfo.isFreeToOpen;
        timerObject.gameObject.SetActive(true);
        IsTimerOn = true;

        if (OnTimerActivated != null)
        {
            OnTimerActivated();
        }
    }

    /// <summary>
    /// The timer's speed-up button. Short of coins, the coin panel opens and buying there tries
    /// again.
    /// </summary>
    public void SpeedUpCage()
    {
        if (!IsTimerOn)
        {
            return;
        }

        int cost = timerObject.IsTimerCageIsFreeToOpen ? 0 : timerObject.SpeedUpCost;
        if (CollectedResourcesManager.Instance.CoinsCount - cost >= 0)
        {
            CollectedResourcesManager.Instance.CoinsCount -= cost;
            OpenCage();
            Amplitude.Instance.logEvent(AnalyticsKeysAndNames.PrefixForTimerInMountainSkip);

            if (OnCageSpeedUpCallback != null)
            {
                OnCageSpeedUpCallback();
            }
        }
        else
        {
            InAppManager.Instance.ShowCoinsPanel(cost, SpeedUpCage, AnalyticsKeysAndNames.PrefixForTimerInMountainSkip);
        }
    }

    private void OpenCage()
    {
        IsTimerOn = false;
        PlayerPrefs.DeleteKey(CageKey);
        timerObject.DeleteTimerTime();
        timerObject.gameObject.SetActive(false);

        dropZone.cage.OnCageBroken += OnCageBroken;
        dropZone.cage.GetComponent<Animator>().Play("Crack");

        if (OnCageHasBeenOpened != null)
        {
            OnCageHasBeenOpened(cageInfo);
        }
    }

    private void OnCageBroken(int coinsBonus)
    {
        CollectedResourcesManager.Instance.CoinsCount += coinsBonus;
    }
}
