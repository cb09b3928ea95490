/*
 * Plays the reward animation that flies earned coins, gems and cages to their targets, and tells
 * listeners which totals the on-screen counters should show while it runs. On Start, and again on
 * the daily reward callback, the pending amounts are taken out of CollectedResourcesManager into
 * private fields and added to the stored totals at once, while listeners are sent the old totals
 * so the displayed counters lag behind. The fly sequence starts when all gate medals are attached
 * or on the daily reward: coins and gems fly first, then each pending cage is spawned and flown,
 * and finally OnResourcesFinishedFly reports how many cages flew. A click on a fly parent sets a
 * shared skip flag that cuts short every fly in motion, and entering the mountain stops all
 * coroutines and drops what is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CoinsFlyUI : MonoBehaviour
{
    public RectTransform coinsAndGemsFlyParent;

    public RectTransform coinsFlyObject;
    public RectTransform coinsTargetObject;

    public RectTransform gemsFlyObject;
    public RectTransform gemsTargetObject;

    public RectTransform cageFlyParent;
    public RectTransform cageParentObject;
    public RectTransform cageTargetObject;

    public Text coinsCount;
    public Text gemsCount;

    public float flyDuration;

    public CageInfoUI[] cageInfo;

    /// <summary>
    /// Cage types copied from the manager; cleared after OnResourcesFinishedFly is raised, or when
    /// the mountain is entered.
    /// </summary>
    List<CageType> _cagesToAdd = new List<CageType>();

    /// <summary>
    /// Set by a skip click; read every frame by WaitForFlyEnd to stop moving, and by
    /// StartFlyingAnim to drop the pause before the cage phase. Reset after each phase.
    /// </summary>
    bool _isSkipButtonCame;

    /// <summary>
    /// Amounts shown on the fly objects; zero means nothing of that kind to fly.
    /// </summary>
    private int _coinsToAdd;
    private int _gemsToAdd;

    /// <summary>
    /// Carries the number of cages flown; raised at the end of every StartFlyingAnim run, with 0
    /// when nothing was pending.
    /// </summary>
    public static event Action<int> OnResourcesFinishedFly;

    /// <summary>
    /// Carry the total a counter should display, which stays below the stored total until the
    /// resource lands.
    /// </summary>
    public static event Action<int> TempCoinsCountChange;
    public static event Action<int> TempGemsCountChange;
    
	/// <summary>
	/// Removing before adding keeps a handler from being registered twice if OnEnable runs again
	/// without OnDisable.
	/// </summary>
	void OnEnable()
	{
		GatesUI.OnAllMedalsAttached -= OnAllMedalsAttached;
		GatesUI.OnAllMedalsAttached += OnAllMedalsAttached;

		MainMenuBehavior.OnMountainOpened -= OnNativeMountainEnter;
		MainMenuBehavior.OnMountainOpened += OnNativeMountainEnter;

        DaylyRewardGiveSender.GiveRewardAnimationsCallBack -= OnDaylyRewardCallBack;
        DaylyRewardGiveSender.GiveRewardAnimationsCallBack += OnDaylyRewardCallBack;
    }

	void OnDisable()
	{
		GatesUI.OnAllMedalsAttached -= OnAllMedalsAttached;

		MainMenuBehavior.OnMountainOpened -= OnNativeMountainEnter;

		DaylyRewardGiveSender.GiveRewardAnimationsCallBack -= OnDaylyRewardCallBack;
	}

    private void Start()
    {
        CheckAndWriteCollectablesToTempVariables();
    }

	/// <summary>
	/// Example: stored CoinsCount 100 and coinsToAdd 30 give a stored total of 130 at once, but
	/// listeners get 100; StartFlyingAnim sends 130 once the coins land. Cages are copied only when
	/// the manager's CagesCount is positive.
	/// </summary>
	void CheckAndWriteCollectablesToTempVariables()
    {
        if (CollectedResourcesManager.Instance.coinsToAdd > 0)
        {
            _coinsToAdd = CollectedResourcesManager.Instance.coinsToAdd;
            CollectedResourcesManager.Instance.CoinsCount += _coinsToAdd;     //because we dont have an actual calculations
            TempCoinsNumberChange(CollectedResourcesManager.Instance.CoinsCount - _coinsToAdd);
        }

        if (CollectedResourcesManager.Instance.gemsToAdd > 0)
        {
            _gemsToAdd = CollectedResourcesManager.Instance.gemsToAdd;
            CollectedResourcesManager.Instance.GemsCount += _gemsToAdd;       //because we dont have an actual calculations
            TempGemsNumberChange(CollectedResourcesManager.Instance.GemsCount - _gemsToAdd);
        }

        // Zeroing the manager's pending amounts keeps a later call, such as from the daily reward,
        // from adding the same amounts again.
        CollectedResourcesManager.Instance.coinsToAdd = CollectedResourcesManager.Instance.gemsToAdd = 0;

        if (CollectedResourcesManager.Instance.CagesCount > 0)
        {
            _cagesToAdd = CollectedResourcesManager.Instance.cagesToAdd.GetListValues();
            CollectedResourcesManager.Instance.cagesToAdd.Clear();
        }
    }

    void OnAllMedalsAttached()
    {
        StartCoroutine(StartFlyingAnim());
    }

    /// <summary>
    /// Runs coins and gems first, then cages, then raises the finish event; each phase is skipped
    /// when it has nothing to fly.
    /// </summary>
    IEnumerator StartFlyingAnim()
    {
        if (_coinsToAdd > 0 || _gemsToAdd > 0)
        {
            coinsCount.text = _coinsToAdd.ToString();
            gemsCount.text = _gemsToAdd.ToString();

            coinsCount.enabled = gemsCount.enabled = true;

            coinsFlyObject.localScale = Vector3.one;
            gemsFlyObject.localScale = Vector3.one;

            AddSkipButtonListener(coinsAndGemsFlyParent.gameObject);
            coinsAndGemsFlyParent.gameObject.SetActive(true);

            coinsFlyObject.gameObject.SetActive(_coinsToAdd > 0);
            gemsFlyObject.gameObject.SetActive(_gemsToAdd > 0);

            if (_coinsToAdd > 0 || _gemsToAdd > 0)
            {
                LevelSelectorSounds.Instance.PlayLootAppearSound();
            }

            // With both resources, coins get an extra 0.5 s delay and run unawaited, gems start
            // 0.1 s later with no delay, and only the gems fly is awaited.
            if (coinsFlyObject.gameObject.activeSelf && gemsFlyObject.gameObject.activeSelf)
            {
                StartCoroutine(WaitForFlyEnd(coinsFlyObject, coinsTargetObject, 0.5f, coinsCount));
                yield return new WaitForSeconds(0.1f);
                yield return StartCoroutine(WaitForFlyEnd(gemsFlyObject, gemsTargetObject, 0, gemsCount));
            }
            else if (coinsFlyObject.gameObject.activeSelf)
            {
                yield return StartCoroutine(WaitForFlyEnd(coinsFlyObject, coinsTargetObject, 0.1f, coinsCount));
            }
            else if (gemsFlyObject.gameObject.activeSelf)
            {
                yield return StartCoroutine(WaitForFlyEnd(gemsFlyObject, gemsTargetObject, 0f, gemsCount));
            }
            

            // One second pause before the cage phase, dropped to zero if the player skipped.
            float waitForCagesFly = 1;
            if (_isSkipButtonCame)
            {
                waitForCagesFly = 0;
                _isSkipButtonCame = false;
            }
            // The counters now catch up to the totals committed in
            // CheckAndWriteCollectablesToTempVariables.
            TempCoinsNumberChange(CollectedResourcesManager.Instance.CoinsCount);
            TempGemsNumberChange(CollectedResourcesManager.Instance.GemsCount);

            _coinsToAdd = _gemsToAdd = 0;
            coinsAndGemsFlyParent.gameObject.SetActive(false);
            yield return new WaitForSeconds(waitForCagesFly);
        }

        if (_cagesToAdd.Count > 0)
        {
            AddSkipButtonListener(cageFlyParent.gameObject);
            cageFlyParent.gameObject.SetActive(true);
            LevelSelectorSounds.Instance.PlayLootAppearSound();
            
            for (int i = 0; i < _cagesToAdd.Count; i++)
            {
                // The prefab is chosen by matching the pending cage type against the type of each
                // cageInfo entry.
                GameObject cage = Instantiate(Array.Find(cageInfo, c => c.type == _cagesToAdd[i]).cagePrefab, Vector3.zero, Quaternion.identity);
                cage.transform.SetParent(cageParentObject);
                cage.transform.localScale = Vector3.one;
                cage.transform.localPosition = Vector3.zero;

                yield return new WaitForSeconds(0.1f);

                // Cages start 0.1 s apart and only the last is awaited; the earlier ones are
                // already in flight.
                if (i == _cagesToAdd.Count - 1)
                {
                    yield return StartCoroutine(WaitForFlyEnd(cage.transform.rectTransform(), cageTargetObject));
                }
                else
                {
                    StartCoroutine(WaitForFlyEnd(cage.transform.rectTransform(), cageTargetObject));
                }
            }

            // Cleared so a skip in this run does not carry into the next one.
            _isSkipButtonCame = false;
            cageFlyParent.gameObject.SetActive(false);
        }

        if (OnResourcesFinishedFly != null)
        {
            OnResourcesFinishedFly(_cagesToAdd.Count);
        }

        // Cleared only after the event so the count it carried matches the cages flown.
        if (_cagesToAdd.Count > 0)
        {
            _cagesToAdd.Clear();
        }
    }

    /// <summary>
    /// Waits for the length of the "map_collecteble_1" clip on the first child Animation plus
    /// delay, hides the count text, then moves the object toward the target over flyDuration while
    /// shrinking it toward a fifth of the target's scale. A skip during the first wait does not
    /// shorten it.
    /// </summary>
    IEnumerator WaitForFlyEnd(RectTransform resourceObject, RectTransform targetObject, float delay = 0.5f, Text resourceText = null)
    {
        yield return new WaitForSeconds(resourceObject.GetComponentInChildren<Animation>().GetClip("map_collecteble_1").length + delay);

        if (resourceText != null)
        {
            resourceText.enabled = false;
        }

        float progress = 0;
        float timer = 0;

        Vector3 startPos = resourceObject.position;
        Vector3 startScale = resourceObject.localScale;

        while (progress < 1)
        {
            timer += Time.deltaTime;
            // A flyDuration of zero gives an infinite ratio, which Clamp01 turns into 1, so the
            // move completes on its first frame.
            progress = Mathf.Clamp01(timer / flyDuration);
            // Smoothstep easing 3p² − 2p³: p = 0.25 gives t = 0.15625, p = 0.5 gives t = 0.5.
            float t = progress * progress * (3 - 2 * progress);

            // The target position is read every frame, so a moving target is followed.
            resourceObject.position = Vector3.Lerp(startPos, targetObject.position, t);
            resourceObject.localScale = Vector3.Lerp(startScale, targetObject.localScale / 5, t);

            // The skip takes effect after this frame's step, so the object stays where this frame
            // put it instead of jumping onto the target.
            if (_isSkipButtonCame)
            {
                progress = 1;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Adds a fresh click entry on each call; the lambda captures the trigger and its own entry, so
    /// a click removes exactly that entry. The fly parent needs an EventTrigger component.
    /// </summary>
    void AddSkipButtonListener(GameObject flyParent)
    {
        var trigger = flyParent.GetComponent<EventTrigger>();

        var entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((eventData) => { SkipButtonClick(trigger, entry); });
        trigger.triggers.Add(entry);
    }

    void RemoveSkipButtonListener(EventTrigger trigger, EventTrigger.Entry entry)
    {
        if (trigger != null && entry != null)
        {
            trigger.triggers.Remove(entry);
        }
    }

    /// <summary>
    /// Called without arguments it only sets the flag and removes nothing.
    /// </summary>
    public void SkipButtonClick(EventTrigger trigger = null, EventTrigger.Entry entry = null)
    {
        RemoveSkipButtonListener(trigger, entry);
        _isSkipButtonCame = true;
    }

    void TempCoinsNumberChange(int newNum)
    {
        if (TempCoinsCountChange != null)
        {
            TempCoinsCountChange(newNum);
        }
    }

    void TempGemsNumberChange(int newNum)
    {
        if (TempGemsCountChange != null)
        {
            TempGemsCountChange(newNum);
        }
    }
	
    /// <summary>
    /// Stops every coroutine, in-flight flies included, and hides all fly objects. The stored
    /// totals were already raised when the amounts were read, so only the animation is lost.
    /// </summary>
    void OnNativeMountainEnter()
    {
        StopAllCoroutines();
        coinsAndGemsFlyParent.gameObject.SetActive(false);
        coinsFlyObject.gameObject.SetActive(false);
        gemsFlyObject.gameObject.SetActive(false);
        cageFlyParent.gameObject.SetActive(false);

        _cagesToAdd.Clear();
        _coinsToAdd = _gemsToAdd = 0;
    }

    /// <summary>
    /// Reads the new pending amounts and flies them at once, without waiting for the gate medals.
    /// </summary>
    void OnDaylyRewardCallBack()
    {
        CheckAndWriteCollectablesToTempVariables();
        StartCoroutine(StartFlyingAnim());
    }
}
