/*
 * Scripts a guided tutorial on the mountain level screen. OnEnable subscribes to scroller, cage,
 * finger-animation and ads-dragon events, shows the princess silhouette, and schedules the
 * princess to appear 0.7 s later. After the start drag finishes, ShowHillTutor steps through the
 * hints: drag a cage onto the drop zone, then speed up the cage timer. Each hint shows panelParent
 * and moves a finger with looping DOTween tweens until HideTutorial stops them. When the
 * ads-dragon rescue starts, the princess kidnap animation plays, and its end leads to
 * LastScrollFinished, which plays the out transition and loads nextSceneToLoadName.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialFullMountain : MonoBehaviour
{
    public GameObject panelParent;
    public GameObject protectPanel;
    public RectTransform targetObject;
    public RectTransform fingerTransform;
    public Animator fingerAnimator;
    public RectTransform blackHoleTransform;
    public RectTransform upperBorder;
    public bool useCheckPointsForTesting = true;
    public MountainCornerModals cornerModals;
    public AdsDragomTutorialBehaviour adsDragon;
    public Transition transition;
    public string nextSceneToLoadName;

    public VerticalScrollRectSnap verticalScroller;
    public float lastScrollSpeed = 20f;

    [Header("Hill")]
    public SmithCageBreaker smithCageBreaker;
    public RectTransform cagesContent;
    public RectTransform cagesTargetPlace;
    public RectTransform timerTarget;
    public RectTransform upgradeButtonPanel;
    public RectTransform upgradeButton;

    [HideInInspector]
    public bool isFirstHillTutorShown;
    [HideInInspector]
    public bool isSecondHillTutorShown;
    [HideInInspector]
    public bool isMasterHillTutorShown;
    [HideInInspector]
    public bool isMasterForceHillTutorShown;

    [Header("Princess")]
    public GameObject princess;
    public GameObject princessSiluet;
    public PrincessKidnapAnimationsController princessAnimatorcoController;

    public static event System.Action<DragonCageInfo> OnFireDragonTutor;
    public static event System.Action UpScrollScrollFinishedd;
    public static event System.Action LastScrollStarted;
    /// <summary>
    /// Gate for IsFirstCheckPointReached; it is static so that the check works without an instance.
    /// </summary>
    private static bool _staticUseCheckPointsForTesting = true;
    /// <summary>
    /// Each progress flag is true only when its PlayerPrefs key holds 1; a missing key reads as 0.
    /// </summary>
    public bool IsUpgradeHillTutor  { get { return PlayerPrefs.GetInt("BlackHoleUpgradeHill", 0) == 1; } }
    public bool IsUpgradeButtonHillTutor { get { return PlayerPrefs.GetInt("BlackHoleUpgradeButtonHill", 0) == 1; } }
    public bool IsBackButtonHillTutor { get { return PlayerPrefs.GetInt("BlackHoleBackButtonHill", 0) == 1; } }
    public bool IsSecondLevelTutor { get { return PlayerPrefs.GetInt("BlackHoleSecondLevel", 0) == 1; } }
    public bool IsFireWarriorTutor { get { return PlayerPrefs.GetInt("FireWarriorLevel", 0) == 1; } }
    public bool IsAdsMasterTutor { get { return PlayerPrefs.GetInt("AdsMasterLevel", 0) == 1; } }
    public static bool IsFirstCheckPointReached { get { return _staticUseCheckPointsForTesting && PlayerPrefs.GetInt("TutorFullMountainDraggingComplete") == 1; } }

    private DraggableCage _dragonCage;
    private VerticalScrollRectSnap _verticalScrollRectSnap;
    private float _prevScrollSpeed;
    private RectTransform _target;
    private Vector3 _start;
    /// <summary>
    /// Coin bonus for the first MASTER_ADS_REVIVE cage hint; it becomes 2500 once used.
    /// </summary>
    private int _bonus = 1000;

    private void OnEnable() {
        PlayerPrefs.SetInt("TutorLevelComplete", 1);
        VerticalScrollRectSnap.OnStartDragFinished += OnStartDragFinished;
        DraggableCage.OnCagePickedUp += OnCagePickedUp;
        // Removing each handler before adding it keeps at most one copy of it on these static
        // events, however many times the object is enabled.
        TutorialFingerStates.PressEnd -= TutorialFingerEventsOnPressed;
        TutorialFingerStates.PressEnd += TutorialFingerEventsOnPressed;
        TutorialFingerStates.SwipeEnd -= TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeEnd += TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeStart -= TutorialFingerStatesOnSwipeStart;
        TutorialFingerStates.SwipeStart += TutorialFingerStatesOnSwipeStart;

        // This lookup must come before ShowAdsDragonIfNeeded, which uses the scroller.
        _verticalScrollRectSnap = FindObjectOfType<VerticalScrollRectSnap>();

        AdsDragomTutorialBehaviour.ResqueStarted -= OnResqueStarted;
        AdsDragomTutorialBehaviour.ResqueStarted += OnResqueStarted;

        ShowAdsDragonIfNeeded();

        // Invoke finds the method by its name, so renaming Transition_OnTransitionInFinshed would
        // silently stop the princess from appearing.
        Invoke("Transition_OnTransitionInFinshed", 0.7f);

        SwitchOnPrincess(false);
    }

    private void OnDisable() {
        VerticalScrollRectSnap.OnStartDragFinished -= OnStartDragFinished;
        DraggableCage.OnCagePickedUp -= OnCagePickedUp;
        TutorialFingerStates.PressEnd -= TutorialFingerEventsOnPressed;
        TutorialFingerStates.SwipeEnd -= TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeStart -= TutorialFingerStatesOnSwipeStart;
        AdsDragomTutorialBehaviour.ResqueStarted -= OnResqueStarted;
        // Also removed here in case the object is disabled while the kidnap animation is still
        // running.
        princessAnimatorcoController.AnimationFinished -= PrincessAnimatorcoController_AnimationFinished;
    }

    private void ShowAdsDragonIfNeeded() {
        // Once the checkpoint is reached, the scroller jumps to level 0 at once, with zero
        // scroll-down duration and maximum speed. BringScrollSpeedBack restores the saved speed
        // when that scroll completes.
        if (IsFirstCheckPointReached) {
            adsDragon.gameObject.SetActive(true);
            _verticalScrollRectSnap.scrollDownDuration = 0f;
            _prevScrollSpeed = _verticalScrollRectSnap.defaultSpeed;
            _verticalScrollRectSnap.defaultSpeed = float.MaxValue;
            _verticalScrollRectSnap.ScrollToLevel(0, BringScrollSpeedBack);
        }
    }

    private void BringScrollSpeedBack() {
        _verticalScrollRectSnap.defaultSpeed = _prevScrollSpeed;
    }

    #region Hill
    /// <summary>
    /// One-shot handler: it unsubscribes itself and restores raycasts on the upper border, which
    /// OnCagePickedUp turned off. The next step follows at once if all three hill flags are set,
    /// otherwise after 0.7 s.
    /// </summary>
    private void OnCageDropped(int i) {
        cagesTargetPlace.GetComponent<DropZone>().OnCageDropped -= OnCageDropped;
        upperBorder.GetComponent<Image>().raycastTarget = true;

        HideTutorial();
        Invoke("ShowHillTutor", isFirstHillTutorShown && isSecondHillTutorShown && isMasterHillTutorShown ? 0f : 0.7f);
    }

    /// <summary>
    /// One-shot handler for the cage speed-up; it ends the finger hint and closes the corner modal.
    /// </summary>
    private void OnCageSpeedUp() {
        smithCageBreaker.OnCageSpeedUpCallback -= OnCageSpeedUp;
        HideTutorial();
        cornerModals.CloseModal();
    }

    /// <summary>
    /// ShowUpgrade and UpgradeButton share a pattern: detach, hide the hint, then schedule the next
    /// step by method name after 0.1 s.
    /// </summary>
    private void ShowUpgrade() {
        upgradeButtonPanel.GetComponent<Button>().onClick.RemoveListener(ShowUpgrade);
        HideTutorial();
        Invoke("UpgradeButtonTutor", 0.1f);
    }

    private void UpgradeButton() {
        upgradeButton.GetComponent<ButtonEventTriggered>().Down -= UpgradeButton;
        HideTutorial();
        Invoke("BackToLevel", 0.1f);
    }

    /// <summary>
    /// Undoes a shown hint: it stops the swipe, kills the finger tweens, hides panelParent and
    /// reactivates protectPanel, the reverse of what each hint sets.
    /// </summary>
    private void HideTutorial() {
        fingerAnimator.SetBool("Swipe", false);
        fingerTransform.DOKill();
        panelParent.SetActive(false);
        protectPanel.SetActive(true);
    }
    #endregion

    #region New Tutor

    private void OnStartDragFinished() {
        // Stops manual scrolling so that the view stays on the hill during the steps.
        if (verticalScroller) { verticalScroller.canScroll = false; }
        ShowHillTutor();
    }

    /// <summary>
    /// Each call shows the next unshown step: first the cage drag, then the timer speed-up. After
    /// both have been shown, it does nothing.
    /// </summary>
    private void ShowHillTutor() {
        if (!isFirstHillTutorShown) {
            CageBreakTutorial(CageType.MASTER_ADS_REVIVE);
            cornerModals.ShowDragCageModal();
            isFirstHillTutorShown = true;
        }
        else if (!isMasterForceHillTutorShown) {
            cornerModals.ShowPayForCrackCageModal();
            SpeedUpTutorial();
            isMasterForceHillTutorShown = true;
        }
    }

    private void CageBreakTutorial(CageType type) {
        cagesTargetPlace.GetComponent<DropZone>().OnCageDropped += OnCageDropped;
        // A cage of the given type must exist under cagesContent; otherwise Array.Find returns
        // null and .transform throws.
        Transform cage = System.Array.Find<DraggableCage>(cagesContent.GetComponentsInChildren<DraggableCage>(), c => c.cageInfo.cageType == type).transform;
        if(type == CageType.MASTER_ADS_REVIVE) {
            cage.GetComponent<DraggableCage>().coinsBonus = _bonus;
            _bonus = 2500;
        }
        Vector3 cagePos = cage.position;
        fingerTransform.position = cagePos;
        blackHoleTransform.position = cagePos;

        fingerAnimator.SetBool("Swipe", true);
        panelParent.SetActive(true);
        protectPanel.SetActive(false);
        FingerSwipe(cagesTargetPlace);
    }

    private void FingerMove(RectTransform target) {
        // SetAutoKill(false) keeps the tween after it completes, so TutorialFingerEventsOnPressed
        // can replay it with DORestart. This repeats the tap hint until HideTutorial kills it.
        fingerTransform.DOMove(target.position, 0.65f).SetAutoKill(false).OnComplete(() => { fingerAnimator.Play("Press"); });
    }

    private void TutorialFingerEventsOnPressed() {
        fingerTransform.DORestart(true);
    }

    /// <summary>
    /// Starts a swipe cycle driven by TutorialFingerStates events. On SwipeStart the finger moves
    /// to _target; on SwipeEnd it moves back to _start and this method runs again, until
    /// HideTutorial kills the tweens.
    /// </summary>
    private void FingerSwipe(RectTransform target) {
        _start = fingerTransform.position;
        _target = target;

        fingerAnimator.Play("PressBeforeSwipe");
    }

    private void TutorialFingerStatesOnSwipeStart() {
        fingerTransform.DOMove(_target.position, 0.65f).SetAutoKill(false).OnComplete(() => { fingerAnimator.SetTrigger("UnPress"); });
    }

    private void TutorialFingerStatesOnSwipeEnd() {
        fingerTransform.DOMove(_start, 0.65f).SetAutoKill(false).OnComplete(() => { FingerSwipe(_target); });
    }

    /// <summary>
    /// Raycasts on the upper border stay off while a cage is held; OnCageDropped turns them back
    /// on.
    /// </summary>
    private void OnCagePickedUp(Sprite sprite) {
        upperBorder.GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Points the finger at the cage timer and repeats a press there until the speed-up callback
    /// fires.
    /// </summary>
    private void SpeedUpTutorial() {
        smithCageBreaker.OnCageSpeedUpCallback += OnCageSpeedUp;
        blackHoleTransform.position = timerTarget.position;

        panelParent.SetActive(true);
        protectPanel.SetActive(false);

        FingerMove(timerTarget);
    }

    private void OnResqueStarted() {
        StartKidnapAnimations();
    }

    /// <summary>
    /// Chains a second scroll: it detaches itself, applies lastScrollSpeed, subscribes
    /// LastScrollFinished, scrolls to level 2 and raises LastScrollStarted.
    /// </summary>
    private void OnUpPointReached() {
        VerticalScrollRectSnap.OnScrollToLevelFinished -= OnUpPointReached;
        _verticalScrollRectSnap.defaultSpeed = lastScrollSpeed;
        VerticalScrollRectSnap.OnScrollToLevelFinished += LastScrollFinished;
        _verticalScrollRectSnap.ScrollToLevel(2);
        if (LastScrollStarted != null) { LastScrollStarted(); }
    }

    /// <summary>
    /// Ends the tutorial: it starts the out transition, clears the pending cages, records
    /// completion in PlayerPrefs and begins loading the next scene.
    /// </summary>
    private void LastScrollFinished() {
        VerticalScrollRectSnap.OnScrollToLevelFinished -= LastScrollFinished;
        transition.OutAnimation();
        CollectedResourcesManager.Instance.cagesToAdd.Clear();
        PlayerPrefs.SetInt("TutorFullMountainSavePrincesseComplete", 1);
        StartCoroutine(LoadAsync());
    }

    private IEnumerator LoadAsync() {
        // Loading starts at once, but activation waits, in real time, for the length of the out
        // clip. The scene therefore switches only after the transition has had time to play, even
        // when timeScale is 0.
        var _operation = SceneManager.LoadSceneAsync(nextSceneToLoadName);
        _operation.allowSceneActivation = false;
        yield return new WaitForSecondsRealtime(transition.outAnimation.length);
        _operation.allowSceneActivation = true;
    }

    /// <summary>
    /// The princess and her silhouette are always in opposite states: OnEnable shows the
    /// silhouette, and the call delayed by 0.7 s shows the princess.
    /// </summary>
    private void SwitchOnPrincess(bool isOn) {
        princess.gameObject.SetActive(isOn);
        princessSiluet.gameObject.SetActive(!isOn);
    }

    private void Transition_OnTransitionInFinshed() {
        SwitchOnPrincess(true);
    }

    #endregion

    private void StartKidnapAnimations() {
        princessAnimatorcoController.StartKidnap();
        // Subscribed after StartKidnap starts. Because the handler removes itself, each kidnap run
        // triggers one ending.
        princessAnimatorcoController.AnimationFinished += PrincessAnimatorcoController_AnimationFinished;
    }

    private void PrincessAnimatorcoController_AnimationFinished() {
        princessAnimatorcoController.AnimationFinished -= PrincessAnimatorcoController_AnimationFinished;
        LastScrollFinished();
        princess.gameObject.SetActive(false);
    }
}
