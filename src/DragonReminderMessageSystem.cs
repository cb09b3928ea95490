/*
 * Picks one reminder about the player's rescued dragon cages and pops it up as a modal. Enabling
 * subscribes to either the resource fly-in event or the medal attachment event. After a two-second
 * wait that repeats while a daily reward modal is open, FindDragons reads saved cage statistics
 * and tries three tiers in order: a smith-opened cage, then an unopened or heart-upgradable cage,
 * then the cheapest ability upgrade. BuildRemind fills the face, icon and text and raises
 * ReadyToShowRemind, whose handler opens the modal once. Closing or disabling destroys the spawned
 * prefabs and stops pending searches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tiny;
using UnityEngine;
using UnityEngine.UI;

public class DragonReminderMessageSystem : MonoBehaviour
{
    public Text textField;
    public Transform facePoint;
    public Transform iconPoint;

    public GameObject rootObject;
    public Animator[] animatedObjects;
    public RemindersForDragonRemindSystemInPriorityOrder reminders;

    /// <summary>
    /// Copied from the asset in Awake; the array order is the priority order, and a lower index
    /// wins in FindMostPriorityReminderAndBuild.
    /// </summary>
    DragonReminderUnit[] _reminders;
    AbilitiesApgradesCosts _costsFIle;

    /// <summary>
    /// Face and icon instances created by PlaceNewPreab, destroyed when the modal closes or the
    /// component is disabled.
    /// </summary>
    List<GameObject> _objectsToDestroyOnExit = new List<GameObject>();
    /// <summary>
    /// Its single subscriber unsubscribes itself on first call, so only the first built remind per
    /// enable opens the modal.
    /// </summary>
    event Action ReadyToShowRemind;

    void Awake()
    {
        _costsFIle = Resources.Load("AbilitiesApgradesCosts") as AbilitiesApgradesCosts;
        _reminders = reminders.Reminders;
    }

    void OnEnable()
    {
        ReadyToShowRemind -= OnReadyToShowRemind;
        ReadyToShowRemind += OnReadyToShowRemind;
        // Until the level-selector tutorial is marked complete, no search is scheduled at all.
        if (PlayerPrefs.GetInt("TutorLevelSelectorComplete", 0) != 1)
            return;

        // If collected cages, coins or gems are still waiting to fly into the UI, the search waits
        // for that animation to end; otherwise it waits for the gate medals.
        if (CollectedResourcesManager.Instance.CagesCount > 0 ||
                CollectedResourcesManager.Instance.coinsToAdd > 0 ||
                CollectedResourcesManager.Instance.gemsToAdd > 0) {
            
            CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
            CoinsFlyUI.OnResourcesFinishedFly += OnResourcesFinishedFly;
        } else {
            GatesUI.OnAllMedalsAttached -= CheckIfFindREmindersNeededOrCollectablesFlying;
            GatesUI.OnAllMedalsAttached += CheckIfFindREmindersNeededOrCollectablesFlying;
        }
    }

    void OnDisable()
    {
        GatesUI.OnAllMedalsAttached -= CheckIfFindREmindersNeededOrCollectablesFlying;
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
        ReadyToShowRemind -= OnReadyToShowRemind;
        DestroyTempObjects();
    }

    void CheckIfFindREmindersNeededOrCollectablesFlying()
    {
        StartCoroutine(WaitAndStartSearchForRemind());
    }

    void OnResourcesFinishedFly(int cagesNum)
    {
        // One-shot: later fly events do not start more searches.
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
        CheckIfFindREmindersNeededOrCollectablesFlying();
    }

    IEnumerator WaitAndStartSearchForRemind()
    {
        // The 2-second delay repeats as long as a daily reward modal exists, so the reminder never
        // stacks over it.
        yield return new WaitForSeconds(2f);

        if (CheckIfOtherModalsOnTop()) {
            StartCoroutine(WaitAndStartSearchForRemind());
        } else {
            FindDragons();
        }
    }

    bool CheckIfOtherModalsOnTop()
    {
        if (FindObjectOfType<DaylyRewardModal>())
            return true;

        return false;
    }

    void FindDragons()
    {
        // Statistics are a map from a level key to that level's cage records.
        var allCages = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));

        List<DragonCageInfo> savedcages = new List<DragonCageInfo>();

        if (allCages != null && allCages.Keys.Count > 0) {
            foreach (KeyValuePair<string, List<DragonCageInfo>> d in allCages) {
                var currentLevelCageinfo = d.Value;

                for (int i = 0; i < currentLevelCageinfo.Count; i++) {
                    for (int j = 0; j < _reminders.Length; j++) {
                        // A cage is added once for every reminder of its type, so the same record
                        // can appear several times until Distinct drops the repeats.
                        if (currentLevelCageinfo[i].isSaved == 1 && currentLevelCageinfo[i].cageType == _reminders[j].cageType) {
                            savedcages.Add(currentLevelCageinfo[i]);
                        }
                    }
                }
            }
        } else {
            return;
        }
        // проверяем и удаляем дубликаты
        savedcages = savedcages.Distinct().ToList();

        //has open by smith reminder
        if (TryToFindAndShowCagesOpenedBySmith(savedcages)) 
            return;

        //has saved cage reminder
        int[] allPriorityIndexes = TryToFindAndShowSavedCages(savedcages);
        // Any match in the second tier stops the search before the upgrade tier is checked.
        if (allPriorityIndexes.Length > 0) {
            FindMostPriorityReminderAndBuild(allPriorityIndexes);
            return;
        }
        
        //has cages need upgrade reminder
        TryToFindAndShowCagesNeedUpgrade(savedcages);
    }

    bool TryToFindAndShowCagesOpenedBySmith(List<DragonCageInfo> allSavedCages)
    {
        var savedCages = allSavedCages;

        TimeSpan centerTimerDiffToNow;

        // TimerCenter must hold a date in invariant-culture format; without it no smith reminder
        // can match.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("TimerCenter", null))) {
            var oldTime = DateTime.Parse(PlayerPrefs.GetString("TimerCenter"), CultureInfo.InvariantCulture);
            centerTimerDiffToNow = DateTime.Now.Subtract(oldTime);
        } else {
            return false;
        }

        float timeToOpenInSeconds = 0;

        for (int i = 0; i < savedCages.Count; i++) {
            for (int j = 0; j < _reminders.Length; j++) {
                // Only unopened cages placed on the drop zone with a SMITH_OPENED_CAGE reminder
                // qualify, and the first one whose time has passed wins.
                if (savedCages[i].isOnDropZone == 1 && savedCages[i].isOpened != 1 &&
                    _reminders[j].cageType == savedCages[i].cageType &&
                    _reminders[j].reminderType == ReminderType.SMITH_OPENED_CAGE) {

                    timeToOpenInSeconds = savedCages[i].timeToOpen;

                    // Example: the timer was stored 10 seconds ago and timeToOpen is 6, so 10 − 6
                    // = 4 ≥ 0 and the reminder is shown.
                    if (centerTimerDiffToNow.TotalSeconds - timeToOpenInSeconds >= 0) {
                        BuildRemind(j);
                        return true;
                    }
                }
            }
        } 
        return false;
    }

    void FindMostPriorityReminderAndBuild(int[] indexes)
    {
        // Example: indexes [4, 1, 3] give 1. The caller only passes a non-empty array.
        int min = indexes[0];
        for (int i = 0; i < indexes.Length; i++) {
            if (indexes[i] < min)
                min = indexes[i];
        }
        BuildRemind(min);
    }

    int[] TryToFindAndShowSavedCages(List<DragonCageInfo> allSavedCages)
    {
        List<int> indexes = new List<int>();

        for (int i = 0; i < allSavedCages.Count; i++) {
            for (int j = 0; j < _reminders.Length; j++) {
                if (allSavedCages[i].cageType == _reminders[j].cageType) {
                    // An unopened saved cage yields its OPEN_CAGE reminder index.
                    if (allSavedCages[i].isOpened != 1 && _reminders[j].reminderType == ReminderType.OPEN_CAGE) {
                        indexes.Add(j);
                    }
                    if (allSavedCages[i].isOpened == 1 && _reminders[j].reminderType == ReminderType.MAKE_UPGRADE) {
                        // For opened heart cages, both checks read the level stored under
                        // MASTER_HEART_1's key, default 1. MASTER_HEART_1 reminders need it below
                        // 2, and MASTER_HEART_2 reminders need it below 3.
                        if (_reminders[j].cageType == CageType.MASTER_HEART_1 &&
                                    PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString(), 1) < 2) {
                            indexes.Add(j);
                        }

                        if (_reminders[j].cageType == CageType.MASTER_HEART_2 &&
                            PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString(), 1) < 3) {
                            indexes.Add(j);
                        }
                    }
                }
            }
        }
        return indexes.ToArray();
    }

    void TryToFindAndShowCagesNeedUpgrade(List<DragonCageInfo> allSavedCages)
    {
        //find all open cages has ability
        List<int> upgradeAbilityIndexes = new List<int>();

        for (int i = 0; i < allSavedCages.Count; i++) {
            for (int j = 0; j < _reminders.Length; j++) {
                if (allSavedCages[i].cageType == _reminders[j].cageType && 
                    allSavedCages[i].cageType != CageType.MASTER_HEART_1 && 
                    allSavedCages[i].cageType != CageType.MASTER_HEART_2 && 
                    allSavedCages[i].isOpened == 1 &&
                    _reminders[j].reminderType == ReminderType.MAKE_UPGRADE) {

                    upgradeAbilityIndexes.Add(j);
                }
            }
        }

        //check which of cages has not max ability level
        List<int> notMaxedCages = new List<int>();

        for (int i = 0; i < upgradeAbilityIndexes.Count; i++) {
            // Ability levels are stored under the cage type's name, default 0; level 3 or more
            // counts as maxed.
            int abilityLevel = PlayerPrefs.GetInt(_reminders[upgradeAbilityIndexes[i]].cageType.ToString(), 0);
            if (abilityLevel < 3) {
                notMaxedCages.Add(upgradeAbilityIndexes[i]);
            }
        }

        // With every ability maxed, no reminder is shown.
        if (notMaxedCages.Count == 0)
            return;

        //list of costs for all rest cages
        List<int> costs = new List<int>();

        for (int i = 0; i < notMaxedCages.Count; i++) {
            int abilityLevel = PlayerPrefs.GetInt(_reminders[notMaxedCages[i]].cageType.ToString(), 0);
            costs.Add(_costsFIle.GetUpgradePriceByLevel(abilityLevel));
        }

        //find lowest cost and get back its index in rest cages index
        int lowest = int.MaxValue;
        int idx = 0;
        for (int i = 0; i < costs.Count; i++) {
            // Strict less-than keeps the first of equal prices: costs [50, 30, 30] pick the
            // reminder behind the second entry.
            if (costs[i] < lowest) {
                lowest = costs[i];
                idx = notMaxedCages[i];
            }
        }

        //show remind for rest cheapest upgrade cage
        BuildRemind(idx);
    }

    void BuildRemind(int reminderIndex)
    {
        if (_reminders[reminderIndex].facePrefab)
            PlaceNewPreab(_reminders[reminderIndex].facePrefab, facePoint);

        if (_reminders[reminderIndex].iconPrefab)
            PlaceNewPreab(_reminders[reminderIndex].iconPrefab, iconPoint);

        textField.text = TextLocalization.Get(_reminders[reminderIndex].text);

        // Raising this event opens the modal through OnReadyToShowRemind.
        if (ReadyToShowRemind != null) {
            ReadyToShowRemind();
        }
    }

    void PlaceNewPreab(GameObject prefab, Transform point)
    {
        GameObject instanced = Instantiate(prefab);
        _objectsToDestroyOnExit.Add(instanced);

        // SetParent keeps the world transform, so local position and scale are reset afterwards to
        // sit on the anchor at the prefab's own scale.
        instanced.transform.SetParent(point);
        instanced.transform.localPosition = Vector3.zero;
        instanced.transform.localScale = prefab.transform.localScale;
    }

    public void OpenCloseReminder(bool isOpen)
    {
        // Closing plays the out animation on every animator and hides the root 0.33 seconds later,
        // which roughly matches the animation length.
        if (!isOpen) {
            for (int i = 0; i < animatedObjects.Length; i++) {
                animatedObjects[i].Play("modal_out");
            }
            LevelSelectorSounds.Instance.PlayModalCloseSound();
            Invoke("SwitchOffAnimators", 0.33f);
        } else {
            LevelSelectorSounds.Instance.PlayModalSound();
            rootObject.SetActive(true);
            for (int i = 0; i < animatedObjects.Length; i++) {
                animatedObjects[i].gameObject.SetActive(true);
            }
        }
    }

    void SwitchOffAnimators()
    {
        rootObject.SetActive(false);
        DestroyTempObjects();
    }

    void DestroyTempObjects()
    {
        // Stopping coroutines cancels any pending or retrying remind search.
        StopAllCoroutines();

        if (_objectsToDestroyOnExit != null && _objectsToDestroyOnExit.Count > 0) {
            for (int i = 0; i < _objectsToDestroyOnExit.Count; i++) {
                Destroy(_objectsToDestroyOnExit[i]);
            }
        }
    }

    void OnReadyToShowRemind()
    {
        // Unsubscribing first means a later BuildRemind in the same enable cycle no longer reopens
        // the modal.
        ReadyToShowRemind -= OnReadyToShowRemind;
        OpenCloseReminder(true);
    }
}
