/*
 * Drives the end-of-level wheel mini-game: it plays intro animations, spins the wheel, fires an
 * arrow on each shot press and reports which segment was hit. The steps are chained by
 * InAnimationDone callbacks and waits: the wheel appears, then after waitMonkeyTime the monkey,
 * then the wheel spins and after waitBowTime the bow appears. If the level's free arrow is already
 * used, the wheel does not spin and the bow shows no arrow. Ad UI events show the dragon, and a
 * bow refresh restarts the spin.
 */
using System;
using System.Collections;
using DG.Tweening;
using MeltaRa.Utillities;
using Stores;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using System.Collections.Generic;

public class MiniGame : MonoBehaviour
{
    public static event Action MiniGameAppeared;
    public static event Action<bool> BowAppeared;
    public static event Action<int> ArrowsNumberChanged;
    /// <summary>
    /// Carries the prize type, value and position; for a NOTHING hit it is raised 2 s later than
    /// for a prize.
    /// </summary>
    public static event Action<BarabanSegment.SegmentType, int, Vector2> ArrowHit;
    public static event Action<bool, bool> HappySadReactionOnHit;

    public Transform [] baraban;
    public MiniGameBaraban barabanScript;
    public Range scaleRange;
    [Space(20)]
    public float rotationTime = 5f;
    public bool addRandomSpeedScaling = true;
    /// <summary>
    /// One looping tween per wheel transform, index-aligned with baraban; null until the first
    /// RotateBaraban.
    /// </summary>
    private Tweener[] _rotations;
    

    /// <summary>
    /// A single enumerator created in Awake and passed to every StartCoroutine call, so a restart
    /// continues the same loop instead of creating a new one.
    /// </summary>
    private IEnumerator _speedScaling;
    public Range scaleChangingTimerRange;

    [Space(20)]
    public Animator barabAnimator;
    public Animator monkeyAnimator;
    public Animator bowAnimator;
    public GameObject adsDragon;
    public float waitMonkeyTime = 0.5f;
    public float waitBowTime = 0.5f;

    public BarabanSegment[] segments;

    private EventsAnimationOnInOnOut _barabAnimationEvents;
    private EventsAnimationOnInOnOut _monkeyAnimationEvents;
    private EventsAnimationOnInOnOut _bowAnimationEvents;

    private MiniGameBow _miniGameBow;

    public LevelEndArrow levelEndArrow;
    /// <summary>
    /// Read from LevelEndArrow in AppearBaraban before the level is marked used, then passed to the
    /// monkey animator, the bow and BowAppeared.
    /// </summary>
    private bool _isArrowWaisted;

    public GameObject laughingMonkeys;
    public Transform laughingMonkeysTarget;

    [Space(40)]
    public AudioAttributeClass arrowShotSound;
    public AudioAttributeClass arrowHitSound;
    public AudioAttributeClass evilMonkeyHappyLaughSound;
    public AudioAttributeClass evilMonkeySadSound;
    public AudioAttributeClass arrowAddedSound;

    public MixerGroupAttributeClass mixerGroup;
	
	/// <summary>
	/// Static, so the count is shared by all instances and outlives scene reloads; Awake resets it
	/// to 1.
	/// </summary>
	private static int _arrowsNumber;

    public static int ArrowsNumber
    {
        get { return _arrowsNumber;}
        set
        {
            // ArrowsNumberChanged is raised on every assignment, even when the value is unchanged.
            _arrowsNumber = value;

            if (ArrowsNumberChanged != null)
            {
                ArrowsNumberChanged(_arrowsNumber);
            }
        }
    }

    private void RotateBaraban()
    {
        _rotations = new Tweener[baraban.Length];

        for (int i = 0; i < baraban.Length; i++)
        {
            // Each tween adds a full 360° turn every rotationTime seconds and loops forever;
            // incremental loops keep adding angle, so the wheel never snaps back.
            _rotations[i] = baraban[i].DORotate(new Vector3(0, 0, 360), rotationTime, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        }

        if (addRandomSpeedScaling)
        {
            // Started only when random scaling is on; it changes the timeScale of the tweens just
            // created.
            StartCoroutine(_speedScaling);
        }

        barabanScript.StartStopRotationSound(true);
    }

    private void StopBarabanRotation()
    {
        if (addRandomSpeedScaling && _speedScaling != null)
        {
            StopCoroutine(_speedScaling);
        }

        // Kills every loop and adds a short 5° ease-out turn over 1 s, so the wheel coasts to a
        // stop. RotateBaraban must have run first, because _rotations is null until then.
        for (int i = 0; i < _rotations.Length; i++)
        {
             _rotations[i].Kill();
             baraban[i].DORotate(new Vector3(0, 0, 5), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutExpo);
        }

        barabanScript.StartStopRotationSound(false);
    }

    private IEnumerator SpeedScaling()
    {
        while (true)
        {
            // Example: with scaleRange 0.2..0.5 the scale falls in 1.2..1.5, so a 5 s turn takes
            // between about 4.2 s and 3.3 s.
            float newScale = 1 + Random.Range(scaleRange.Min, scaleRange.Max);

            for (int i = 0; i < _rotations.Length; i++)
            {
                _rotations[i].timeScale = newScale;    
            }
            
            // The next change comes after a random delay drawn from scaleChangingTimerRange.
            yield return new WaitForSeconds(Random.Range(scaleChangingTimerRange.Min, scaleChangingTimerRange.Max));
        }
    }

    private void Awake()
    {
        ArrowsNumber = 1;

        // All animated parts start hidden; activating each one later plays its intro.
        barabAnimator.gameObject.SetActive(false);
        monkeyAnimator.gameObject.SetActive(false);
        bowAnimator.gameObject.SetActive(false);
        adsDragon.SetActive(false);

        _barabAnimationEvents = barabAnimator.GetComponent<EventsAnimationOnInOnOut>();
        _monkeyAnimationEvents = monkeyAnimator.GetComponent<EventsAnimationOnInOnOut>();
        _bowAnimationEvents = bowAnimator.GetComponent<EventsAnimationOnInOnOut>();

        _miniGameBow = bowAnimator.GetComponent<MiniGameBow>();

        _speedScaling = SpeedScaling();
    }

    private void OnEnable()
    {
        LevelEndTriggerAnimation.OnLevelEndEntered -= AppearBaraban;
        LevelEndTriggerAnimation.OnLevelEndEntered += AppearBaraban;

        // These and the segment handlers are added without a prior removal, so they rely on
        // OnDisable having removed them before the next enable.
        _barabAnimationEvents.InAnimationDone += OnBarabarAppeared;
        _monkeyAnimationEvents.InAnimationDone += OnMonkeyAppeared;

        for (int i = 0; i < segments.Length; i++)
        {
            segments[i].ArrowHit += OnArrowHitSegment;
        }

        MiniGameUiPanel.CloseButtonClicked -= OnCloseButtonClicked;
        MiniGameUiPanel.CloseButtonClicked += OnCloseButtonClicked;

        MiniGameUiPanel.ShotButtonClicked -= OnShotButtonClicked;
        MiniGameUiPanel.ShotButtonClicked += OnShotButtonClicked;


        //вылетел сигнал с аниматора лука. появилась новая стрелочка, воспроизводим звук
        MiniGameBow.ArrowAddedSoundRequest -= PlayNewArrowGotSound;
        MiniGameBow.ArrowAddedSoundRequest += PlayNewArrowGotSound;

        MiniGameBow.BowRefreshed -= MiniGameUiPanelOnResetAfetrAds;
        MiniGameBow.BowRefreshed += MiniGameUiPanelOnResetAfetrAds;

        MiniGameUiPanel.AdsButtonShown -= MiniGameUiPanelOnAdsButtonShown;
        MiniGameUiPanel.AdsButtonShown += MiniGameUiPanelOnAdsButtonShown;

        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;
        MiniGameUiPanel.AdsTimerShown += MiniGameUiPanelOnAdsTimerShown;

    }

    private void OnDisable()
    {
        LevelEndTriggerAnimation.OnLevelEndEntered -= AppearBaraban;
        _barabAnimationEvents.InAnimationDone -= OnBarabarAppeared;
        _monkeyAnimationEvents.InAnimationDone -= OnMonkeyAppeared;

        MiniGameUiPanel.CloseButtonClicked -= OnCloseButtonClicked;

        MiniGameUiPanel.ShotButtonClicked -= OnShotButtonClicked;

        for (int i = 0; i < segments.Length; i++)
        {
            segments[i].ArrowHit -= OnArrowHitSegment;
        }

        MiniGameBow.ArrowAddedSoundRequest -= PlayNewArrowGotSound;
        MiniGameBow.BowRefreshed -= MiniGameUiPanelOnResetAfetrAds;
        MiniGameUiPanel.AdsButtonShown -= MiniGameUiPanelOnAdsButtonShown;
        MiniGameUiPanel.AdsTimerShown -= MiniGameUiPanelOnAdsTimerShown;
        
    }

    private void SendMiniGameApperedEvent()
    {
        if (MiniGameAppeared != null)
        {
            MiniGameAppeared();
        }
    }

    private void SendBowAppearedMessage()
    {
        if (BowAppeared != null)
        {
            BowAppeared(_isArrowWaisted);
        }
    }

    private void AppearBaraban(Vector3 position)
    {
        // Must be read before SetArrowWaisted below; otherwise level_A1.1 and level_A1.2 would
        // already read as used on the first visit, unless the arrow was collected.
        _isArrowWaisted = levelEndArrow.GetIsArrowWaisted(SceneManager.GetActiveScene().name);

        barabAnimator.gameObject.SetActive(true);
        SendMiniGameApperedEvent();

        //типа мы уже побывали на этом уровне
        levelEndArrow.SetArrowWaisted(SceneManager.GetActiveScene().name);
    
    }

    private void OnBarabarAppeared()
    {
        StartCoroutine(WaitAndAppearMonkey());
    }

    private IEnumerator WaitAndAppearMonkey()
    {
        yield return new WaitForSeconds(waitMonkeyTime);
        monkeyAnimator.gameObject.SetActive(true);
        // The monkey animator gets the used-arrow flag through this bool.
        monkeyAnimator.SetBool("isStoppedAfterIntroAnimation", _isArrowWaisted);
    }

    private void OnMonkeyAppeared()
    {
        // With no arrow left the wheel stays still, but the bow still appears.
        if (!_isArrowWaisted)
        {
            RotateBaraban(); 
        }
        
        StartCoroutine(WaitAndAppearBow());
    }

    private IEnumerator WaitAndAppearBow()
    {
        yield return new WaitForSeconds(waitBowTime);
        bowAnimator.gameObject.SetActive(true);
        
        // Hides the bow's arrow when the level's arrow is used.
        _miniGameBow.SetIfArrowWaisted(_isArrowWaisted);
        SendBowAppearedMessage();
    }

    private void OnCloseButtonClicked()
    {
        HideMiniGame();
    }

    private void HideMiniGame()
    {
        // Removed here so that later InAnimationDone signals no longer advance the intro sequence.
        _barabAnimationEvents.InAnimationDone -= OnBarabarAppeared;
        _monkeyAnimationEvents.InAnimationDone -= OnMonkeyAppeared;

        // This also cancels pending waits, the speed scaling loop and a delayed NOTHING hit event;
        // the emotion Invoke is not a coroutine and still fires.
        StopAllCoroutines();
        // The guard is needed because StopBarabanRotation indexes _rotations, which stays null if
        // the wheel never spun.
        if (_rotations != null) StopBarabanRotation();

        barabAnimator.SetTrigger("out");
        monkeyAnimator.SetTrigger("out");
        bowAnimator.SetTrigger("out");
        adsDragon.SetActive(false);
    }

    private void OnShotButtonClicked()
    {
        bowAnimator.SetTrigger("shot");

        MakeShot();
        PlaySound(arrowShotSound);
    }

    private void MakeShot()
    {
        // Decremented before the arrow flies, so ArrowsNumberChanged listeners see the new count
        // at once.
        ArrowsNumber--;

        _miniGameBow.StartArrowFly();

    }
    
    public void OnArrowHitSegment(BarabanSegment segment, BarabanSegment.SegmentType prizeType, int prizeValue, Vector2 prizePosition)
    {
        PlaySound(arrowHitSound);

        // Takes the flying clone from the bow, which also switches it to its stuck look, and hands
        // it to the hit segment.
        Transform arrow = _miniGameBow.StopArrowFly();
        segment.AttachArrow(arrow);

        StopBarabanRotation();

        // NOTHING is a miss for the player: the player character reacts sad, the monkey happy, and
        // the hit event waits 2 s. Any prize makes the player happy and the monkey angry, and it
        // is reported at once.
        if (prizeType == BarabanSegment.SegmentType.NOTHING)
        {
            HappySadAnimationsCharacter(false);
            monkeyAnimator.SetTrigger("happy");
            StartCoroutine(WaitAndSendOnHitEvent(prizeType, prizeValue, prizePosition));

            PlaySound(evilMonkeyHappyLaughSound);

        }
        else
        {
            HappySadAnimationsCharacter(true);
            monkeyAnimator.SetTrigger("angry");
            SendOnHitEvent(prizeType, prizeValue, prizePosition);
            PlaySound(evilMonkeySadSound);
        }

    }

    #region ads
    private void MiniGameUiPanelOnResetAfetrAds()
    {
        adsDragon.SetActive(false);
        // Restarts the spin after the bow refresh that follows an ad, and resets the monkey
        // animator.
        RotateBaraban();
        monkeyAnimator.SetTrigger("reset");
    }

    private void MiniGameUiPanelOnAdsButtonShown()
    {
        adsDragon.SetActive(true);
    }

    private void MiniGameUiPanelOnAdsTimerShown()
    {
        adsDragon.SetActive(true);
    }
    #endregion

    private IEnumerator WaitAndSendOnHitEvent(BarabanSegment.SegmentType prizeType, int prizeValue, Vector2 prizePosition)
    {
        yield return new WaitForSeconds(2f);
        SendOnHitEvent(prizeType, prizeValue, prizePosition);
    }

    private void SendOnHitEvent(BarabanSegment.SegmentType prizeType, int prizeValue, Vector2 prizePosition)
    {
        if (ArrowHit != null)
        {
            ArrowHit(prizeType, prizeValue, prizePosition);
        }
    }

    private bool _playerHappy;
    
    private void HappySadAnimationsCharacter(bool playerHappy)
    {
        // With no listeners nothing is stored or scheduled, so no stop signal follows either.
        if (HappySadReactionOnHit == null)
        {
            return;
        }
        
        _playerHappy = playerHappy;
        HappySadReactionOnHit(playerHappy, true);

        // Example: a prize raises (true, true) and 1.5 s later (true, false); a miss ends after
        // 2.8 s.
        float timeInSeconds = playerHappy ? 1.5f : 2.8f;

        // Invoke calls the method by name, so renaming StopPlayerEmotion would silently drop the
        // second signal.
        Invoke("StopPlayerEmotion", timeInSeconds);

    }

    private void StopPlayerEmotion()
    {
        if (HappySadReactionOnHit == null)
        {
            return;
        }
        // Uses the stored flag because Invoke cannot pass arguments.
        HappySadReactionOnHit(_playerHappy, false);
    }

    private void PlaySound(AudioAttributeClass sound)
    {
        TTPlayClipAtPoint.playClipAtPoint(sound.clip, transform.position, mixerGroup.mixerGroup, true, true);
    }

    private void PlayNewArrowGotSound()
    {
        PlaySound(arrowAddedSound);
    }
}
