/*
 * Drives the minigame UI around a bow-and-wheel round through static events. When the bow appears
 * it shows either the shot button or the close button with the ads flow. An arrow hit stores the
 * prize, bursts loot or a new cage at the hit point, and after the burst animation flies it to a
 * standing counter. The end of that fly updates the counters and offers an ad; a watched ad and
 * the bow's refresh bring back the shot button. Closing either returns to level select (map
 * minigame) or opens the level-end panel, which sends the standing prizes to the level-end
 * counters.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MiniGameUiPanel : MonoBehaviour
{
    public AudioAttributeClass lootFlySound;
    public MixerGroupAttributeClass mixerGroup;

    [Header("Buttons")]
    public GameObject closeButton;
    public GameObject shotButton;
    private Button _shotButtonAsUiButton;
    public Text shotButtonNuberText;

    [Header("Prizes")]
    public Sprite coinsSprite;
    public Sprite gemsSprite;
    public RectTransform flyingLootParent;
    public Image[] flyingLootImages;
    public RectTransform flyingCageParent;
    public ResourceRandomPathMoveUI flyingCage;
    public AnimationClip prizeBoomAnimation;
    public StandingPrize coinsStandingPrize;
    public StandingPrize gemsStandingPrize;
    public StandingPrizeCages cagesStandingPrize;

    [Header("CagesToFly")]
    public DraggableCage[] specialFlyingCages;
    public DraggableCage defaultFlyingCage;
    public DragonSave[] specialFlyingCagesPrefabsInLevel;
    public DragonSave defaultFlyingCagePrefabInLevel;

    [Header("LevelEnd")]
    public GameObject lvlEndPanel;

    [Header("Ads")]
    public GameObject adsPanel;
    public Button adsButton;

    [Header("MapMinigame")]
    public bool isMapMinigame;
    public AdsPanelMinigame adsPanelScripted;
    /// <summary>
    /// Sets how many ads can be watched before the panel stops appearing; it is compared with
    /// adsShownTimesNumber.
    /// </summary>
    public int adsShowingsNumber = 3;

    public GameMenuBehavior mainMenuScript;

    //privates

    private GameObject _newCage;

    //actions
    public static event Action CloseButtonClicked;
    public static event Action ShotButtonClicked;
    public static event Action AdsButtonShown;
    public static event Action ResetAfetrAds;
    public static event Action AdsTimerShown; //when no ads,but timer anyway are shown.
    //metods
    void OnEnable()
    {
        _shotButtonAsUiButton = shotButton.GetComponent<Button>();
        // Static events are removed before being added, so re-enabling the panel doesn't attach a
        // second handler.
        MiniGame.BowAppeared -= MiniGameOnBowAppeared;
        MiniGame.BowAppeared += MiniGameOnBowAppeared;
        // Only the first loot image's mover reports the end of the loot fly, so OnPrizeFlyEnded is
        // not called once per image.
        flyingLootImages[0].GetComponent<ResourceRandomPathMoveUI>().OnFirstStepRiched += OnPrizeFlyEnded;
        flyingCage.OnFirstStepRiched += OnPrizeFlyEnded;
        MiniGame.ArrowHit -= MiniGameOnArrowHit;
        MiniGame.ArrowHit += MiniGameOnArrowHit;
        MiniGameBow.BowRefreshed -= ResetAfterAdsFunction;
        MiniGameBow.BowRefreshed += ResetAfterAdsFunction;
    }

    void OnDisable()
    {
        MiniGame.BowAppeared -= MiniGameOnBowAppeared;
        flyingLootImages[0].GetComponent<ResourceRandomPathMoveUI>().OnFirstStepRiched -= OnPrizeFlyEnded;
        flyingCage.OnFirstStepRiched -= OnPrizeFlyEnded;
        MiniGame.ArrowHit -= MiniGameOnArrowHit;
        MiniGameBow.BowRefreshed -= ResetAfterAdsFunction;
    }

    /// <summary>
    /// A false flag lets the player shoot. A true flag shows the close button plus either the ads
    /// timer or the ads panel.
    /// </summary>
    private void MiniGameOnBowAppeared(bool isArrowWaisted)
    {
        if (!isArrowWaisted)
            shotButton.SetActive(true);
        else
        {
            closeButton.SetActive(true);
            // In a map minigame with a timer needed, the timer is shown instead of the ads panel.
            if (isMapMinigame && adsPanelScripted.CheckIfTimerNeeded())
            {
                if (AdsTimerShown != null)
                    AdsTimerShown();
                adsPanelScripted.ShowTimerIfStartedMinigameWithStillTimer();
            }
            else //if isNotMapMinigame
            {
                // Runs for non-map minigames and for map minigames whose timer isn't needed. The
                // counter is reset first, so a map minigame can offer ads again.
                CheckAndRefreshCounterInNeeded();
                CheckAndShowAdsPanel();
            }
        }
    }

    /// <summary>
    /// In a map minigame this banks the collected prizes and leaves for level select. Otherwise it
    /// hides the minigame controls and ads panel and opens the level-end objects.
    /// </summary>
    public void OnCloseButtonClick()
    {
        if (isMapMinigame)
        {
            UpdateCollectedCounters();
            mainMenuScript.BackToLevelSelect();
        }
        else
        {
            if (CloseButtonClicked != null)
                CloseButtonClicked();
            ShowButtons(false);
            adsPanel.SetActive(false);
            EnableRestLevelEndObjects();
        }
    }

    public void OnShotButtonClick()
    {
        if (ShotButtonClicked != null)
            ShotButtonClicked();
        // Both buttons stay hidden until the bow appears again or a bow refresh shows the shot
        // button.
        ShowButtons(false);
    }

    /// <summary>
    /// Makes the shot button interactable only for a positive count and shows the count in
    /// parentheses; for example, 0 gives a disabled button labelled (0).
    /// </summary>
    private void UpdateButtonArrowsCounter(int newNum)
    {
        if (newNum <= 0 && _shotButtonAsUiButton.interactable)
            _shotButtonAsUiButton.interactable = false;
        if (newNum > 0 && !_shotButtonAsUiButton.interactable)
            _shotButtonAsUiButton.interactable = true;
        shotButtonNuberText.text = "(" + newNum + ")";
    }

    public void ShowButtons(bool isShown)
    {
        closeButton.SetActive(isShown);
        shotButton.SetActive(isShown);
    }

    /// <summary>
    /// Reached from the fly-end events, or directly for a NOTHING hit. It adds the stored prize to
    /// its standing counter (or parks the new cage in its slot), hides the flying graphics and
    /// offers an ad.
    /// </summary>
    private void OnPrizeFlyEnded()
    {
        //enable close button
        closeButton.SetActive(true);

        //refresh counter
        switch (_currentPrize)
        {
            case BarabanSegment.SegmentType.COINS:
                coinsStandingPrize.UpdateNumber(_currentPrizeValue);
                break;
            case BarabanSegment.SegmentType.GEMS:
                gemsStandingPrize.UpdateNumber(_currentPrizeValue);
                break;
            case BarabanSegment.SegmentType.CAGE:
                cagesStandingPrize.UpdateStandingCages(_newCage);
                break;
        }

        //disablePrzeGrafics
        flyingLootParent.gameObject.SetActive(false);
        flyingCageParent.gameObject.SetActive(false);

        CheckAndShowAdsPanel();
    }

    /// <summary>
    /// Invoked by name from LootExplosion once the burst animation has played.
    /// </summary>
    private void EnableMoveByPathScript()
    {
        PlayLootFlySound();
        switch (_currentPrize)
        {
            case BarabanSegment.SegmentType.COINS:
            case BarabanSegment.SegmentType.GEMS:
                // The parent Animator is turned off before the movers run; ResetAfterAdsFunction
                // turns it back on for the next round.
                flyingLootParent.GetComponent<Animator>().enabled = false;
                for (int i = 0; i < flyingLootImages.Length; i++)
                {
                    var resourceRandomPathMoveUi = flyingLootImages[i].GetComponent<ResourceRandomPathMoveUI>();
                    // A mover left enabled from an earlier round is restarted, while a disabled
                    // one is only enabled.
                    if (resourceRandomPathMoveUi.enabled)
                        resourceRandomPathMoveUi.BeginMove();
                    else
                        resourceRandomPathMoveUi.enabled = true;
                }
                break;
            case BarabanSegment.SegmentType.CAGE:
                flyingCageParent.GetComponent<Animator>().enabled = false;
                // The cage is handled the same way, except its restart also rebuilds its path.
                if (flyingCage.enabled)
                    flyingCage.BeginMoveWithPathRebuilding();
                else
                    flyingCage.enabled = true;
                break;
        }
    }

    private void PlayLootFlySound()
    {
        TTPlayClipAtPoint.playClipAtPoint(lootFlySound.clip, transform.position, mixerGroup.mixerGroup, true);
    }

    /// <summary>
    /// Shows the burst for the current prize, then schedules the fly for 0.1 seconds after the
    /// burst clip ends.
    /// </summary>
    private void LootExplosion()
    {
        switch (_currentPrize)
        {
            case BarabanSegment.SegmentType.COINS:
            case BarabanSegment.SegmentType.GEMS:
                flyingLootParent.gameObject.SetActive(true);
                break;
            case BarabanSegment.SegmentType.CAGE:

                // The stored index counts special cages already given out and only grows when a
                // special cage is used. With 2 special cages, stored values 0 and 1 pick specials;
                // the value then stays at 2 and gives the default cage from then on.
                var usedCageNumber = PlayerPrefs.GetInt("MiniGameUsedCagesLastIndex");
                var cageToUseRoot = usedCageNumber < specialFlyingCages.Length
                    ? specialFlyingCages[usedCageNumber++].gameObject
                    : defaultFlyingCage.gameObject;
                
                _newCage = Instantiate(cageToUseRoot);
                // Taking the holder's lossyScale before SetParent, which keeps the world
                // transform, leaves the copy at the holder's world size; setting localPosition to
                // zero then centers it.
                _newCage.transform.localScale = flyingCage.gameObject.transform.lossyScale;
                _newCage.transform.SetParent(flyingCage.gameObject.transform);
                _newCage.transform.localPosition = Vector3.zero;

                //initibg on cage capture
                var levelDragonManager = FindObjectOfType<LevelDragonCageManager>();
                // The prefab's cage info is marked as saved only when a LevelDragonCageManager
                // exists in the scene.
                if (levelDragonManager)
                {
                    //mark this cage as saved
                    levelDragonManager.MakeDragonSaved(cageToUseRoot.GetComponent<DraggableCage>().cageInfo);
                }
                PlayerPrefs.SetInt("MiniGameUsedCagesLastIndex", usedCageNumber);
                flyingCageParent.gameObject.SetActive(true);
                break;
        }
        Invoke("EnableMoveByPathScript", prizeBoomAnimation.length + .1f);
    }

    /// <summary>
    /// Stored on an arrow hit and read later by the delayed fly and the fly-end callback.
    /// </summary>
    private BarabanSegment.SegmentType _currentPrize;
    private int _currentPrizeValue;

    /// <summary>
    /// Records the prize, activates its standing counter and sets the fly targets, then starts the
    /// burst. A NOTHING hit skips straight to the fly-end handling.
    /// </summary>
    private void MiniGameOnArrowHit(BarabanSegment.SegmentType segmentType, int prizeValue, Vector2 targetPosition)
    {
        _currentPrize = segmentType;
        _currentPrizeValue = prizeValue;
        switch (segmentType)
        {
            case BarabanSegment.SegmentType.NOTHING:
                OnPrizeFlyEnded();
                break;
            case BarabanSegment.SegmentType.CAGE:
                cagesStandingPrize.gameObject.SetActive(true);
                // Each cage hit takes the next cage slot as its target.
                flyingCage.targetPos = cagesStandingPrize.GetFlyTarget();
                LootExplosion();
                break;
            case BarabanSegment.SegmentType.COINS:
            case BarabanSegment.SegmentType.GEMS:
                var isSegmentCoins = segmentType == BarabanSegment.SegmentType.COINS;
                if (isSegmentCoins)
                    coinsStandingPrize.gameObject.SetActive(true);
                else
                    gemsStandingPrize.gameObject.SetActive(true);

                for (int i = 0; i < flyingLootImages.Length; i++)
                {
                    flyingLootImages[i].sprite = isSegmentCoins ? coinsSprite : gemsSprite;
                    var randomPathMoveUi = flyingLootImages[i].GetComponent<ResourceRandomPathMoveUI>();
                    randomPathMoveUi.targetPos = isSegmentCoins ? coinsStandingPrize.flyTarget : gemsStandingPrize.flyTarget;
                }
                // The loot bursts where the arrow hit, keeping the parent's own z.
                flyingLootParent.position = new Vector3(targetPosition.x, targetPosition.y, flyingLootParent.position.z);
                LootExplosion();
                break;
        }
    }

    /// <summary>
    /// Opens the level-end panel and sends the active standing prizes toward the level-end
    /// counters. Totals are banked when the first active prize (coins first, then gems) reaches its
    /// first step, or right away if only cages or nothing were won.
    /// </summary>
    private void EnableRestLevelEndObjects()
    {
        lvlEndPanel.transform.parent.gameObject.SetActive(true);
        lvlEndPanel.SetActive(true);

        LevelCanvasSounds.Instance.PlayHappyLevelEndSound();

        if (coinsStandingPrize.gameObject.activeSelf)
        {
            coinsStandingPrize.randomMover.OnFirstStepRiched += UpdateCollectedCounters;
            coinsStandingPrize.StartMoveToLevelEndCounters();

            if (gemsStandingPrize.gameObject.activeSelf)
                gemsStandingPrize.StartMoveToLevelEndCounters();

            if (cagesStandingPrize.gameObject.activeSelf)
                cagesStandingPrize.StartRandomCagesMove();
        }
        else if (gemsStandingPrize.gameObject.activeSelf)
        {
            gemsStandingPrize.randomMover.OnFirstStepRiched += UpdateCollectedCounters;
            gemsStandingPrize.StartMoveToLevelEndCounters();

            if (cagesStandingPrize.gameObject.activeSelf)
                cagesStandingPrize.StartRandomCagesMove();
        }
        else if (cagesStandingPrize.gameObject.activeSelf)
        {
            cagesStandingPrize.StartRandomCagesMove();
            UpdateCollectedCounters();
        }
        else
        {
            UpdateCollectedCounters();
        }
    }

    /// <summary>
    /// Adds the standing totals to the static collected totals and passes both to
    /// CollectedResourcesManager.
    /// </summary>
    private void UpdateCollectedCounters()
    {
        Collectable.CoinsColleceted += coinsStandingPrize.GetNumber();
        Collectable.GemsCollected += gemsStandingPrize.GetNumber();
        CollectedResourcesManager.Instance.gemsToAdd = Collectable.GemsCollected;
        CollectedResourcesManager.Instance.coinsToAdd = Collectable.CoinsColleceted;
    }

    //Ads 
    public void OnAdsButtonCLick()
    {
        ShowAds();
    }

    /// <summary>
    /// With the default limit of 3, a count of 3 or more skips the panel and goes straight to the
    /// timer or the close path.
    /// </summary>
    private void CheckAndShowAdsPanel()
    {
        if (adsShownTimesNumber >= adsShowingsNumber)
            ProceedAfterAllAvaliableAdsShown();
        else
        {
            adsPanel.SetActive(true);
            if (AdsButtonShown != null)
                AdsButtonShown();
        }
    }

    /// <summary>
    /// A map minigame shows the timer; any other minigame behaves as if the close button were
    /// clicked, which opens the level end.
    /// </summary>
    private void ProceedAfterAllAvaliableAdsShown() //no more ads left
    {
        if (isMapMinigame)
        {
            if (AdsTimerShown != null)
                AdsTimerShown(); //for shop button disable and start timer
            adsPanelScripted.ShowTimerOnAllAveliableAdsShown();
        }
        else
            OnCloseButtonClick();
    }

    //counter of times to show ads
    private int adsShownTimesNumber
    {
        // In a map minigame the count lives in PlayerPrefs under AdsShownTimes and is reloaded on
        // every read, so it persists across sessions. Otherwise only the field holds it, starting
        // at 0.
        get
        {
            if(isMapMinigame)
                _adsShownTimesNumber = PlayerPrefs.GetInt("AdsShownTimes");
            return _adsShownTimesNumber;
        }
        set
        {
            if (isMapMinigame)
                PlayerPrefs.SetInt("AdsShownTimes", value);
            _adsShownTimesNumber = value;
        }
    }

    private int _adsShownTimesNumber;

    /// <summary>
    /// The analytics event is logged as soon as the ad is requested, whatever the outcome; AdsShown
    /// or AdsError is called back afterwards.
    /// </summary>
    private void ShowAds()
    {
        LevelCanvasSounds.Instance.PlayButtonSound();

        AdsController.Instance.ShowAds(AdsShown, AdsError);

        if (isMapMinigame) Amplitude.Instance.logEvent("adminigame");
        else Amplitude.Instance.logEvent("Ad2");
    }

    /// <summary>
    /// Map minigame only: once the limit is reached and the panel script reports that no timer is
    /// needed, the count starts over at 0.
    /// </summary>
    private void CheckAndRefreshCounterInNeeded()
    {
        if (isMapMinigame && adsShownTimesNumber >= adsShowingsNumber && !adsPanelScripted.CheckIfTimerNeeded())
            adsShownTimesNumber = 0;
    }

    /// <summary>
    /// Counts the watched ad, hides the panel and raises ResetAfetrAds.
    /// </summary>
    private void AdsShown()
    {
        adsShownTimesNumber++;
        adsPanel.SetActive(false);
        if (ResetAfetrAds != null)
            ResetAfetrAds();
        
        Amplitude.Instance.logEvent("Adarrow");
    }


    private void AdsError()
    {
        InAppManager.Instance.ShowAdsErrorPanel(null);
    }

    /// <summary>
    /// Handles MiniGameBow.BowRefreshed by showing the shot button and re-enabling the two
    /// Animators that EnableMoveByPathScript turned off.
    /// </summary>
    private void ResetAfterAdsFunction()
    {
        shotButton.SetActive(true);
        flyingLootParent.GetComponent<Animator>().enabled = true;
        flyingCageParent.GetComponent<Animator>().enabled = true;
    }
}
