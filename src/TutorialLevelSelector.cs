/*
 * Runs a one-time tutorial overlay on the level selector. Each step moves the black-hole highlight
 * onto a UI element, shows the panel and animates the finger toward it, then stores a PlayerPrefs
 * flag so that step is skipped from then on. Steps start from static events (scroll snap, scene
 * transition, drop zone, button triggers). Each completion handler unsubscribes itself, hides the
 * overlay and often schedules the next step through Invoke by method name. A flag is written when
 * its step is shown, not when the player finishes it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialLevelSelector : MonoBehaviour
{
    #region UI

    public GameObject panelParent;
    public RectTransform targetObject;
    public RectTransform secondLevelButton;
    public RectTransform fingerTransform;
    public Animator fingerAnimator;
    public RectTransform blackHoleTransform;
    public RectTransform upperBorder;

    #endregion
    #region Hill

    [Header("Hill")]
    public SmithCageBreaker smithCageBreaker;
    public RectTransform cagesContent;
    public RectTransform cagesTargetPlace;
    public RectTransform timerTarget;

    #endregion
    #region Upgrade

    public RectTransform upgradeButtonPanel;
    public RectTransform upgradeButton;
    public RectTransform backButton;

    #endregion

    /// <summary>
    /// Carries the ads-revive cage's info when the ads tutorial starts; raised only when it has
    /// subscribers.
    /// </summary>
    public static event Action<DragonCageInfo> OnFireDragonTutor;

    /// <summary>
    /// Kept so OnDragonSittedDown can unsubscribe from and destroy the same cage that
    /// ShowAdsTutorrial found.
    /// </summary>
    private DraggableCage _dragonCage;

    /// <summary>
    /// Swipe destination, set by FingerSwipe and read by both swipe-phase handlers.
    /// </summary>
    private RectTransform _target;
    /// <summary>
    /// Each Is... property is true only when its key holds exactly 1; a missing key reads as 0, so
    /// on a fresh install every step counts as not yet shown.
    /// </summary>
    public bool IsFirstRun
    {
        get { return PlayerPrefs.GetInt("BlackHoleFirstRun", 0) == 1; }
    }
    public bool IsFirstHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleFirstHill", 0) == 1; }
    }
    public bool IsSecondHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleSecondHill", 0) == 1; }
    }
    public bool IsMasterHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleMasterHill", 0) == 1; }
    }
    public bool IsMasterForceHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleForceHill", 0) == 1; }
    }
    public bool IsUpgradeHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleUpgradeHill", 0) == 1; }
    }
    public bool IsUpgradeButtonHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleUpgradeButtonHill", 0) == 1; }
    }
    public bool IsBackButtonHillTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleBackButtonHill", 0) == 1; }
    }
    public bool IsSecondLevelTutor
    {
        get { return PlayerPrefs.GetInt("BlackHoleSecondLevel", 0) == 1; }
    }

    public bool IsFireWarriorTutor
    {
        get { return PlayerPrefs.GetInt("FireWarriorLevel", 0) == 1; }
    }

    public bool IsAdsMasterTutor
    {
        get { return PlayerPrefs.GetInt("AdsMasterLevel", 0) == 1; }
    }

    private void OnEnable()
    {
        MainMenuBehavior.OnHideTutorial += HideTutorial;
        VerticalScrollRectSnap.OnZeroPosRiched += OnZeroPosRiched;
        VerticalScrollRectSnap.OnStartDragFinished += OnStartDragFinished;
        VerticalScrollRectSnap.OnScrollToLevelFinished += OnScrollToLevelFinished;
        Transition.OnTransitionInFinshed += ShowSecondLvlTutor;
        DraggableCage.OnCagePickedUp += OnCagePickedUp;

        // Finger events are removed before being added, so this instance holds at most one handler
        // per event.
        TutorialFingerStates.PressEnd -= TutorialFingerEventsOnPressed;
        TutorialFingerStates.PressEnd += TutorialFingerEventsOnPressed;
        TutorialFingerStates.SwipeEnd -= TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeEnd += TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeStart -= TutorialFingerStatesOnSwipeStart;
        TutorialFingerStates.SwipeStart += TutorialFingerStatesOnSwipeStart;
    }

    private void OnDisable()
    {
        MainMenuBehavior.OnHideTutorial -= HideTutorial;
        VerticalScrollRectSnap.OnZeroPosRiched -= OnZeroPosRiched;
        VerticalScrollRectSnap.OnStartDragFinished -= OnStartDragFinished;
        VerticalScrollRectSnap.OnScrollToLevelFinished -= OnScrollToLevelFinished;
        Transition.OnTransitionInFinshed -= ShowSecondLvlTutor;
        DraggableCage.OnCagePickedUp -= OnCagePickedUp;

        TutorialFingerStates.PressEnd -= TutorialFingerEventsOnPressed;
        TutorialFingerStates.SwipeEnd -= TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeStart -= TutorialFingerStatesOnSwipeStart;
    }

    /// <summary>
    /// Ends a cage step once: restores the raycasts that OnCagePickedUp turned off, hides the
    /// overlay and schedules the next hill step. The delay is 2 seconds while any of the first
    /// three cage flags is unset, and 0 once all three are set, so the speed-up step follows at
    /// once.
    /// </summary>
    private void OnCageDropped(int i)
    {
        cagesTargetPlace.GetComponent<DropZone>().OnCageDropped -= OnCageDropped;
        upperBorder.GetComponent<Image>().raycastTarget = true;
        HideTutorial();
        Invoke("ShowHillTutor", (IsFirstHillTutor && IsSecondHillTutor && IsMasterHillTutor) ? 0 : 2);
    }

    /// <summary>
    /// One-shot: removes itself from the smith callback before hiding.
    /// </summary>
    private void OnCageSpeedUp()
    {
        smithCageBreaker.OnCageSpeedUpCallback -= OnCageSpeedUp;
        HideTutorial();
    }

    /// <summary>
    /// Upgrade chain: a panel click leads here, then UpgradeButtonTutor after 0.1 s; its Down calls
    /// UpgradeButton, then BackToLevel after 0.1 s, whose Down calls BackToLevelSelector. Each
    /// handler removes itself, so it fires once.
    /// </summary>
    private void ShowUpgrade()
    {
        upgradeButtonPanel.GetComponent<Button>().onClick.RemoveListener(ShowUpgrade);
        HideTutorial();
        Invoke("UpgradeButtonTutor", 0.1f);
    }

    private void UpgradeButton()
    {
        upgradeButton.GetComponent<ButtonEventTriggered>().Down -= UpgradeButton;
        HideTutorial();
        Invoke("BackToLevel", 0.1f);
    }

    private void BackToLevelSelector()
    {
        backButton.GetComponent<ButtonEventTriggered>().Down -= BackToLevelSelector;
        HideTutorial();
    }

    private void SecondLevelSelected()
    {
        secondLevelButton.GetComponent<ButtonEventTriggered>().Down -= SecondLevelSelected;
        HideTutorial();
    }

    /// <summary>
    /// Shared exit for every step: clears the Swipe bool, kills the finger's tweens and hides the
    /// panel.
    /// </summary>
    private void HideTutorial()
    {
        fingerAnimator.SetBool("Swipe", false);
        fingerTransform.DOKill();
        panelParent.SetActive(false);
    }

    private void OnTransitionInFinished()
    {
        ShowFirstRun();
    }

    private void OnScrollToLevelFinished()
    //Se ha terminado de mover en el menu del nivel
    {
        // The upgrade-button step appears 2 seconds later, and only if its flag is still unset.
        Invoke("UpgradeButtonTutor", 2);
    }

    private void OnStartDragFinished()
    {
        ShowHillTutor();
        // A DraggableCage used as a condition goes through UnityEngine.Object's bool conversion,
        // which is false when Find returns null (no ads-revive cage present).
        if (Array.Find(cagesContent.GetComponentsInChildren<DraggableCage>(),
            c => c.cageInfo.cageType == CageType.MASTER_ADS_REVIVE))
            ShowAdsTutorrial();
    }

    private void OnZeroPosRiched()
    {
        if (Array.Find(cagesContent.GetComponentsInChildren<DraggableCage>(),
            c => c.cageInfo.cageType == CageType.MASTER_ADS_REVIVE))
            ShowAdsTutorrial();
    }

    private void ShowFirstRun()
    {
        if (!IsFirstRun)
        {
            // The highlight goes onto the target before the panel becomes visible.
            blackHoleTransform.position = targetObject.position;
            panelParent.SetActive(true);
            FingerMove(targetObject);
            PlayerPrefs.SetInt("BlackHoleFirstRun", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Shows the first unfinished hill step in a fixed order: first default cage, second default
    /// cage, master cage, then speed-up; once all four flags are set it does nothing. From fresh
    /// flags, the first call sets BlackHoleFirstHill, and the call OnCageDropped schedules runs the
    /// second step.
    /// </summary>
    private void ShowHillTutor()
    {
        if (!IsFirstHillTutor)
        {
            CageBreakTutorial(CageType.DEFAULT);
            PlayerPrefs.SetInt("BlackHoleFirstHill", 1);
            PlayerPrefs.Save();
        }
        else if (!IsSecondHillTutor)
        {
            CageBreakTutorial(CageType.DEFAULT);
            PlayerPrefs.SetInt("BlackHoleSecondHill", 1);
            PlayerPrefs.Save();
        }
        else if (!IsMasterHillTutor)
        {
            CageBreakTutorial(CageType.MASTER_HEART_1);
            PlayerPrefs.SetInt("BlackHoleMasterHill", 1);
            PlayerPrefs.Save();
        }
        else if (!IsMasterForceHillTutor)
        {
            SpeedUpTutorial();
            PlayerPrefs.SetInt("BlackHoleForceHill", 1);
            PlayerPrefs.Save();
        }
    }

    private void CageBreakTutorial(CageType type)
    {
        // The drop zone's callback ends this step; the cage is the first child cage of the
        // requested type.
        cagesTargetPlace.GetComponent<DropZone>().OnCageDropped += OnCageDropped;
        var cage = Array.Find(cagesContent.GetComponentsInChildren<DraggableCage>(), c => c.cageInfo.cageType == type)
            .transform;
        if (type == CageType.DEFAULT)
        {
            // The bonus is assigned before it is raised, so the first default-cage step gives 1000
            // coins and every later one gives 2500.
            cage.GetComponent<DraggableCage>().coinsBonus = _bonus;
            _bonus = 2500;
        }

        // Highlight and finger both start on the cage, so the swipe begins there.
        blackHoleTransform.position = fingerTransform.position = cage.position;
        fingerAnimator.SetBool("Swipe", true);
        panelParent.SetActive(true);
        FingerSwipe(cagesTargetPlace);
    }

    private void FingerMove(RectTransform target)
    {
        // Moves to the target in 0.65 s and then plays Press. Auto-kill is off, so the finished
        // tween survives for TutorialFingerEventsOnPressed to restart, repeating until
        // HideTutorial kills it.
        fingerTransform
            .DOMove(target.position, 0.65f).SetAutoKill(false)
                .OnComplete(()=>{fingerAnimator.Play("Press");});
    }

    /// <summary>
    /// Coin bonus for the next default-cage step: 1000 at first, 2500 after the first use.
    /// </summary>
    private int _bonus = 1000;

    private void TutorialFingerEventsOnPressed()
    {
        // When the press animation reports its end, the finger's kept tweens replay from the
        // start.
        fingerTransform.DORestart();
    }

    /// <summary>
    /// Where the swipe began; the swipe-end tween returns here.
    /// </summary>
    private Vector3 _start;

    /// <summary>
    /// Begins one swipe cycle by recording the current finger position and the target and playing
    /// PressBeforeSwipe; the SwipeStart and SwipeEnd events carry it on.
    /// </summary>
    private void FingerSwipe(RectTransform target)
    {
        _start = fingerTransform.position;
        _target = target;
        fingerAnimator.Play("PressBeforeSwipe");
    }

    private void TutorialFingerStatesOnSwipeStart()
    {
        // Moves to the target in 0.65 s, then fires UnPress.
        fingerTransform
            .DOMove(_target.position, 0.65f)
            .SetAutoKill(false)
                .OnComplete(
                     ()=>{fingerAnimator.SetTrigger("UnPress");});
    }

    private void TutorialFingerStatesOnSwipeEnd()
    {
        // Returns to the start and calls FingerSwipe again, so the swipe repeats from the same
        // spot while the events keep arriving.
        fingerTransform.DOMove(_start, 0.65f).SetAutoKill(false)
                .OnComplete(()=>FingerSwipe(_target));
    }

    private void OnCagePickedUp(Sprite sprite)
    {
        // The upper border stops catching raycasts while a cage is held; OnCageDropped turns them
        // back on.
        upperBorder.GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Unlike the cage steps, this one ends through the smith breaker's speed-up callback and uses
    /// the press loop on the timer.
    /// </summary>
    private void SpeedUpTutorial()
    {
        smithCageBreaker.OnCageSpeedUpCallback += OnCageSpeedUp;
        blackHoleTransform.position = timerTarget.position;
        panelParent.SetActive(true);
        FingerMove(timerTarget);
    }

    private void UpgradeTutor()
    {
        if (!IsUpgradeHillTutor)
        {
            // Clicking the panel continues the chain through ShowUpgrade.
            upgradeButtonPanel.GetComponent<Button>().onClick.AddListener(ShowUpgrade);
            blackHoleTransform.position = upgradeButtonPanel.position;
            panelParent.SetActive(true);
            FingerMove(upgradeButtonPanel);
            PlayerPrefs.SetInt("BlackHoleUpgradeHill", 1);
            PlayerPrefs.Save();
        }
    }

    private void UpgradeButtonTutor()
    {
        if (!IsUpgradeButtonHillTutor)
        {
            upgradeButton.GetComponent<ButtonEventTriggered>().Down += UpgradeButton;
            blackHoleTransform.position = upgradeButton.position;
            panelParent.SetActive(true);
            FingerMove(upgradeButton);
            PlayerPrefs.SetInt("BlackHoleUpgradeButtonHill", 1);
            PlayerPrefs.Save();
        }
    }

    private void BackToLevel()
    {
        if (!IsBackButtonHillTutor)
        {
            backButton.GetComponent<ButtonEventTriggered>().Down += BackToLevelSelector;
            blackHoleTransform.position = backButton.position;
            panelParent.SetActive(true);
            FingerMove(backButton);
            PlayerPrefs.SetInt("BlackHoleBackButtonHill", 1);
            PlayerPrefs.Save();
        }
    }

    private void ShowSecondLvlTutor()
    {
        // Runs on every transition-in but shows only after the back-button step was shown and
        // before this step was.
        if (IsBackButtonHillTutor && !IsSecondLevelTutor)
        {
            // Keeps the finger's x and sets its anchored y to -325, where the move tween starts.
            fingerTransform.anchoredPosition=new Vector2(fingerTransform.anchoredPosition.x,-325);
            secondLevelButton.GetComponent<ButtonEventTriggered>().Down += SecondLevelSelected;
            blackHoleTransform.position = secondLevelButton.position;
            panelParent.SetActive(true);
            FingerMove(secondLevelButton);
            PlayerPrefs.SetInt("BlackHoleSecondLevel", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Uses neither the panel nor the finger. It plays Crack on the ads-revive cage's Animator,
    /// announces the cage through OnFireDragonTutor and arranges the cage's removal when the dragon
    /// sits down.
    /// </summary>
    private void ShowAdsTutorrial()
    {
        if (!IsAdsMasterTutor)
        {
            _dragonCage = Array.Find(
                cagesContent.GetComponentsInChildren<DraggableCage>(),
                c => c.cageInfo.cageType == CageType.MASTER_ADS_REVIVE);
            _dragonCage.OnDragonSittedDown += OnDragonSittedDown;
            _dragonCage.GetComponent<Animator>().Play("Crack");
            if (OnFireDragonTutor != null)
                OnFireDragonTutor(_dragonCage.cageInfo);
            PlayerPrefs.SetInt("AdsMasterLevel", 1);
            PlayerPrefs.Save();
        }
    }

    private void OnDragonSittedDown()
    {
        // One-shot: unsubscribes, then destroys the cage's GameObject.
        _dragonCage.OnDragonSittedDown -= OnDragonSittedDown;
        Destroy(_dragonCage.gameObject);
    }
}
