/*
 * Guides the player through three mountain-screen steps with an animated finger and a "black hole"
 * overlay. First a MASTER_HEART_1 cage is swiped onto the drop zone, then the speed-up timer is
 * tapped, then the upgrade button. The steps are chained by events: the vertical scroller's start
 * drag starts the flow, the cage drop leads to the speed-up step, the speed-up waits for the next
 * scroll-to-level finish, and pressing the upgrade button ends it. Vertical and horizontal
 * scrolling stay locked until the end. Finishing unlocks them, shows the exit button, raises
 * TutorialInMountainFinished and destroys this object.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Tiny;
using DG.Tweening;
using UnityEngine.Serialization;

public class TutorialInMountain : MonoBehaviour
{
    /// <summary>
    /// Raised once, from TutorialFinished, just before this object is destroyed.
    /// </summary>
    public event Action TutorialInMountainFinished;

    public GameObject panelParent;
    public GameObject protectPanel;
    public RectTransform targetObject;
    public RectTransform fingerTransform;
    public Animator fingerAnimator;
    public RectTransform blackHoleTransform;
    public RectTransform upperBorder;
    public VerticalScrollRectSnap verticalScroller;
    
    [Header("Hill")]
    public SmithCageBreaker smithCageBreaker;
    public RectTransform cagesContent;
    public RectTransform cagesTargetPlace;
    public RectTransform timerTarget;
    public RectTransform upgradeButtonPanel;
    public RectTransform upgradeButton;

    private VerticalScrollRectSnap _verticalScrollRectSnap;
    /// <summary>
    /// Captured on enable and read again in UpgradePanelReached, so the finger and overlay use the
    /// button's position after scrolling.
    /// </summary>
    private Vector3 _upgradeButtonPosition;

    public Button exitButton;

    public AdsDragonBehavior adsDragon;
    
    public ScrollRect horizontalScrolToDisableWhileTotor;
    public HorizontalScrollRectSnap horizontalScrolSnapToDisableWhileTotor;
    
    private void OnEnable()
    {
        VerticalScrollRectSnap.OnStartDragFinished += OnStartDragFinished;
        DraggableCage.OnCagePickedUp += OnCagePickedUp;
        
        // Removing before adding leaves a single subscription per handler on these static events.
        TutorialFingerStates.PressEnd -= TutorialFingerEventsOnPressed;
        TutorialFingerStates.PressEnd += TutorialFingerEventsOnPressed;
        TutorialFingerStates.SwipeEnd -= TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeEnd += TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeStart -= TutorialFingerStatesOnSwipeStart;
        TutorialFingerStates.SwipeStart += TutorialFingerStatesOnSwipeStart;

        _verticalScrollRectSnap = FindObjectOfType<VerticalScrollRectSnap>();
        
        upgradeButton.GetComponent<ButtonEventTriggered>().Down += UpgradeButtonClick;
        _upgradeButtonPosition = upgradeButton.transform.position;

        exitButton.gameObject.SetActive(false);

        // Reset to false in TutorialFinished.
        adsDragon.ignoreTimerForTutorial = true;
    }

    private void OnDisable()
    {
        VerticalScrollRectSnap.OnStartDragFinished -= OnStartDragFinished;
        DraggableCage.OnCagePickedUp -= OnCagePickedUp;
        
        TutorialFingerStates.PressEnd -= TutorialFingerEventsOnPressed;
        TutorialFingerStates.SwipeEnd -= TutorialFingerStatesOnSwipeEnd;
        TutorialFingerStates.SwipeStart -= TutorialFingerStatesOnSwipeStart;

        upgradeButton.GetComponent<ButtonEventTriggered>().Down -= UpgradeButtonClick;
        // Detached here as well in case the object is disabled between OnCageSpeedUp and
        // UpgradePanelReached.
        VerticalScrollRectSnap.OnScrollToLevelFinished -= UpgradePanelReached;


    }

    private void OnStartDragFinished()
    {
        if(verticalScroller)
            verticalScroller.canScroll = false;
        
        EnableOrDisableMovingCagesInBottomList(false);
        ShowHillTutor();
    }

    private void ShowHillTutor()
    {
        cagesTargetPlace.GetComponent<DropZone>().OnCageDropped += OnCageDropped;

        // A child cage of type MASTER_HEART_1 must exist, because the finger and overlay are
        // placed on its position.
        var targetCage = Array.Find(cagesContent.GetComponentsInChildren<DraggableCage>(), c => c.cageInfo.cageType == CageType.MASTER_HEART_1);

        fingerTransform.position = blackHoleTransform.position = targetCage.transform.position;
        
        // The Swipe flag selects the finger animator's swipe branch; HideTutorial clears it.
        fingerAnimator.SetBool("Swipe", true);
        
        panelParent.SetActive(true);
        protectPanel.SetActive(false);

        FingerSwipe(cagesTargetPlace);
    }

    /// <summary>
    /// Endpoints shared by the swipe callbacks: _start is where the finger began, _target where it
    /// drags to.
    /// </summary>
    private RectTransform _target;
    private Vector3 _start;

    /// <summary>
    /// Starts the swipe loop. Leaving PressBeforeSwipe raises SwipeStart, which tweens to _target
    /// and sets UnPress. Leaving UnpressAfterSwipe raises SwipeEnd, which tweens back to _start and
    /// calls this method again. The loop repeats until HideTutorial kills the tweens.
    /// </summary>
    private void FingerSwipe(RectTransform target)
    {
        _start = fingerTransform.position; 
        _target = target;
        
        fingerAnimator.Play("PressBeforeSwipe");
        
    }

    private void OnCageDropped(int i)
    {
        cagesTargetPlace.GetComponent<DropZone>().OnCageDropped -= OnCageDropped;   
        
        // OnCagePickedUp switched the border's raycast off during the drag; it is switched back on
        // once the cage lands.
        upperBorder.GetComponent<Image>().raycastTarget = true;
        
        HideTutorial();
        
        SpeedUpTutorial();
    }

    private void SpeedUpTutorial()
    {
        smithCageBreaker.OnCageSpeedUpCallback += OnCageSpeedUp;

        blackHoleTransform.position = timerTarget.position;
        panelParent.SetActive(true);
        protectPanel.SetActive(false);

        FingerMove(timerTarget);
    }

    private void OnCageSpeedUp()
    {
        smithCageBreaker.OnCageSpeedUpCallback -= OnCageSpeedUp;
        
        HideTutorial();
        // The upgrade step waits for the next scroll-to-level finish instead of starting at once.
        VerticalScrollRectSnap.OnScrollToLevelFinished += UpgradePanelReached;       
    }

    private void UpgradePanelReached()
    {
        VerticalScrollRectSnap.OnScrollToLevelFinished -= UpgradePanelReached;
	    
        _upgradeButtonPosition = upgradeButton.transform.position;
        blackHoleTransform.position = _upgradeButtonPosition;
        protectPanel.SetActive(true);

        // The protect panel stays up during the 1.8 s wait before the finger and overlay appear.
        Invoke("ShowFingerAndBlackHole", 1.8f);
    }

    private void ShowFingerAndBlackHole()
    {
        panelParent.SetActive(true);
        FingerMove(_upgradeButtonPosition);
    }

    private void UpgradeButtonClick()
    {
        upgradeButton.GetComponent<ButtonEventTriggered>().Down -= UpgradeButtonClick;
        HideTutorial();
        TutorialFinished();
    }

    private void HideTutorial()
    {
        fingerAnimator.SetBool("Swipe", false);
        
        // The finger tweens use SetAutoKill(false), so they stay alive until they are killed here.
        fingerTransform.DOKill();

        panelParent.SetActive(false);
        protectPanel.SetActive(true);
    }
    
    private void TutorialFinished()
    {
        protectPanel.SetActive(false);
        if(verticalScroller)
            verticalScroller.canScroll = true;

        EnableOrDisableMovingCagesInBottomList(true);
        
        exitButton.gameObject.SetActive(true);

        adsDragon.ignoreTimerForTutorial = false;
        
        if (TutorialInMountainFinished != null)
            TutorialInMountainFinished();
        
        // Destroying the enabled component runs OnDisable, which detaches the remaining handlers.
        DestroyImmediate(gameObject);
    }
    
    private void OnCagePickedUp(Sprite sprite)
    {
        upperBorder.GetComponent<Image>().raycastTarget = false;
    }
    
    private void TutorialFingerEventsOnPressed()
    {
        // When Press exits, the kept-alive move tween replays from its start, so the tap gesture
        // loops: move, press, move again.
        fingerTransform.DORestart();
    }
        

    private void FingerMove(RectTransform target)
    {
        FingerMove(target.position);
    }

    private void FingerMove(Vector3 target)
    {
        // A 0.65 s move that ends in Press; it is kept alive so that DORestart can replay it.
        fingerTransform.DOMove(target, 0.65f).SetAutoKill(false).OnComplete(() => fingerAnimator.Play("Press"));
    }


    private void TutorialFingerStatesOnSwipeStart()
    {
        fingerTransform.DOMove(_target.position, 0.65f).SetAutoKill(false).OnComplete(()=>fingerAnimator.SetTrigger("UnPress"));
    }

    private void TutorialFingerStatesOnSwipeEnd()
    {
        fingerTransform.DOMove(_start, 0.65f).SetAutoKill(false).OnComplete(()=>FingerSwipe(_target));
    }

    /// <summary>
    /// Toggles the horizontal ScrollRect component and its snap's scrolling together.
    /// </summary>
    private void EnableOrDisableMovingCagesInBottomList(bool isToEnable)
    {
        horizontalScrolToDisableWhileTotor.enabled = isToEnable;
        horizontalScrolSnapToDisableWhileTotor.canScroll = isToEnable;
    }
}
