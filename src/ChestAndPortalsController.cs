/*
 * Builds the chest-and-portals screen from its portal array: it sums target and gathered keys into
 * the counters and the chest, chains the portals' timers, and wires their events back here. The
 * transition's enter event either starts the key flight or drops the chest, and both paths end in
 * CheckAndActivateOnePortal. A portal's timer-done event runs the same check again. Entering a
 * portal takes coins, and a guarded async load holds the new scene back until the exit animation
 * ends. When all keys are gathered at startup, the cage reward and a completion flag go to
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using Tiny;

public class ChestAndPortalsController : MonoBehaviour {
    public ChestAndPortalTransition transition;
    public ChestWithBonus chest;

    public PortalToLevel[] portals;

    public GameObject keysCountersPanel;

    public Text totalKeysToGetText;
    public Text totalKeysGatheredText;

    public KeysFlyingController keysFlyer;
    public DragonCageState heartCagePrefab;
    private bool _loadingLevel = false;

    private AsyncOperation _operation;

    void Start () {
        Init();
	}

    /// <summary>
    /// Subscribes in OnEnable and unsubscribes in OnDisable, so a re-enabled object never holds the
    /// handler twice.
    /// </summary>
    private void OnEnable()
    {
        transition.EnterAnimationFinished += OnTransitionFinished;
    }

    private void OnDisable()
    {
        transition.EnterAnimationFinished -= OnTransitionFinished;
    }

    private void Init()
    {
        InitKeyCounter();

        for (int i = 0; i < portals.Length; i++)
        {
            portals[i].PortalTimerDone += ActivateNextPortal;
            
            // Each portal's PreviousPortalWorkingTime is the running total of all earlier portals'
            // durations. With durations 60 and 120, portal 1 gets 60 and portal 2 gets 120 + 60 =
            // 180. This relies on portal i-1 being set before portal i.
            if(i - 1 >= 0)
            {
                portals[i].PreviousPortalWorkingTime = portals[i - 1].regularTimerSettings.timeForPortalInSeconds + portals[i - 1].PreviousPortalWorkingTime;
            }

            portals[i].WantToStartLevel += StartLevelByNameAndPrice;

            // The check reads portal 0 on every pass, so timers start for every portal or for
            // none.
            if (!portals[0].IsFreeToStart)
            {
                portals[i].InitTimers();
            }

        }

        keysCountersPanel.SetActive(false);
    }

    private void InitKeyCounter()
    {
        // Gathered equals total also when both sums are zero, and then the cage reward is still
        // saved.
        int totalKeys = 0, collectedKyes = 0;
        for (int i = 0; i < portals.Length; i++)
        {
            totalKeys += portals[i].targetKeysNumber;
            collectedKyes += portals[i].GatheredKeysNumber;
        }

        totalKeysToGetText.text = totalKeys.ToString();
        totalKeysGatheredText.text = collectedKyes.ToString();

        chest.InitChest(totalKeys, collectedKyes);

        if(totalKeys == collectedKyes)
        {
            AddCageToGameProgress();
        }
    }

    public void UpdateGatheredKeysCounter(int numToMinus)
    {
        // Parses the number currently displayed. KeysFlyingController passes +n before the flight
        // and -n after it, so "5" with n = 2 shows "3" and then "5" again.
        int keysNum = System.Convert.ToInt32(totalKeysGatheredText.text);

        keysNum -= numToMinus;

        totalKeysGatheredText.text = keysNum.ToString();
    }

    public void UpdateChest()
    {
        chest.PlayLockOfAnimation();
    }

    private void AddCageToGameProgress()
    {
        // Sets the "ChestPortalsLevel" entry of the map saved under "DragonCageStatistics",
        // keeping the other levels' entries. The cage type is queued in cagesToAdd, and
        // "AllKeysCollected" makes the map entry remove itself.
        List<DragonCageInfo> dragonCages = new List<DragonCageInfo>();
        heartCagePrefab.cageState.isSaved = 1;
        dragonCages.Add(heartCagePrefab.cageState);

        string savedCages = PlayerPrefs.GetString("DragonCageStatistics");
        Dictionary<string, List<DragonCageInfo>> dragonCagesByDimension = (string.IsNullOrEmpty(savedCages) ? null
            : Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(savedCages)) ?? new Dictionary<string, List<DragonCageInfo>>();

        dragonCagesByDimension["ChestPortalsLevel"] = dragonCages;
        string dragonCage = Tiny.Json.Encode(dragonCagesByDimension, false);
        PlayerPrefs.SetString("DragonCageStatistics", dragonCage);

        CollectedResourcesManager.Instance.cagesToAdd.Add(heartCagePrefab.cageState.cageType);
        PlayerPrefs.SetInt("AllKeysCollected", 1);

    }

    private void OnTransitionFinished()
    {
        keysCountersPanel.SetActive(true);

        // When keys fly, the flyer calls AfterChestAppeared itself once the flight ends, so
        // AppearOnScreen only runs when no keys are pending.
        if (!keysFlyer.IsKeyFlyNeeded(UpdateGatheredKeysCounter, AfterChestAppeared, UpdateChest))
        {
            chest.AppearOnScreen(AfterChestAppeared);
        }
    }

    private void AfterChestAppeared()
    {
        CheckAndActivateOnePortal();
    }

    private void CheckAndActivateOnePortal()
    {
        // A portal that is free to start takes priority, and only that one is activated on this
        // call.
        for (int i = 0; i < portals.Length; i++)
        {
            if (portals[i].IsFreeToStart)
            {
                portals[i].ActivatePortalForEnter();
                return;
            }

        }

        // Stays at Length if every portal is done, and then every portal gets its crystals panel.
        int portalToActivate = portals.Length;

        for (int i = 0; i < portals.Length; i++)
        {
            if (!portals[i].IsDone)
            {
                // If the previous portal's close animation hasn't been shown, that portal is idled
                // and its timer-done is fired with true. The method returns without activating
                // portal i on this call.
                if (i - 1 >= 0 && !portals[i - 1].IsCloseAnimationShown)
                {
                    portals[i - 1].IdleAnimation();
                    portals[i - 1].OnPortalTimerDone(true);
                    return;
                }

                portals[i].ActivatePortalForEnter();
                portalToActivate = i;
                break;
            }

        }

        for (int i = 0; i < portalToActivate; i++)
        {
            portals[i].TryShowCrystalsPanel();
        }
    }

    private void ActivateNextPortal()
    {
        CheckAndActivateOnePortal();
    }

    private bool CanBuy(int cost)
    {
        return (CollectedResourcesManager.Instance.CoinsCount - cost >= 0); 
    }

    /// <summary>
    /// When coins are short, the coins panel is given a retry of this same call. The check,
    /// deduction and load then run again after a purchase.
    /// </summary>
    private void StartLevelByNameAndPrice(Transform point, string levelName, int price, Action callBack)
    {
        if (_loadingLevel)
        {
            return;
        }

        if (!CanBuy(price))
        {
            InAppManager.Instance.ShowCoinsPanel(price, delegate ()
            {
                StartLevelByNameAndPrice(point,levelName,price,callBack);
            }, string.Empty);
            return;
        }

        // Coins are deducted before the callback and the load; a request while a load is already
        // running was turned away above, before any coins were taken.
        CollectedResourcesManager.Instance.CoinsCount -= price;

        if (callBack != null)
        {
            callBack();
        }

        StartLevelByName(levelName, point);   
         
    }

    private void StartLevelByName(string levelName, Transform point = null)
    {
        // _loadingLevel is never cleared here, so only the first load request on this screen goes
        // through.
        if (_loadingLevel)
        {
            return;
        }

        _loadingLevel = true;

        _operation = SceneManager.LoadSceneAsync(levelName);
        // The scene loads in the background but only activates when the exit animation's callback
        // sets this back to true. The point is null for the level selector.
        _operation.allowSceneActivation = false;

        transition.PlaySceneExiteAnimation(point, delegate() {
            _operation.allowSceneActivation = true;
        });

        Amplitude.Instance.logEvent("playportals");
    }

    public void GoToLevelSelector()
    {
        StartLevelByName("LevelSelector");
    }
}
