/*
 * Keeps a horizontal carousel of cage cards snapped to one card, and wraps cards from one end of
 * the row to the other so the row scrolls endlessly. Swipes, taps and drops only set the target
 * index minObjectNum and clear dragging. Update then eases the content toward that card. Cards
 * that pass the center are moved to the other end, and the content is shifted to make up for it.
 * When a snap lands, UpdatedCageView refreshes the emblem, the name, the info button and which
 * card may be dragged. The objects list must stay in the same order as the children of content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HorizontalScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Holds the children of content in sibling order; every wrap moves a child and its list entry
    /// together so that index i always matches child i.
    /// </summary>
    public List<RectTransform> objects = new List<RectTransform>();
    public RectTransform content;
    /// <summary>
    /// Its world x is the line a card must pass before it is moved to the back of the row.
    /// </summary>
    public RectTransform center;

    public Image emblemaImage;
    public Text dragonName;
    public InfoPanelUI infoPanel;

    /// <summary>
    /// Scaled by Time.deltaTime to give the Lerp fraction, so a higher value snaps faster.
    /// </summary>
    public float defaultSpeed = 10f;
    public float scrollDownDuration = 2f;

    /// <summary>
    /// When false, drags and taps are ignored, so the carousel keeps its current card.
    /// </summary>
    [HideInInspector]
    public bool canScroll = true;
    
    private float[] distance;
    /// <summary>
    /// Pixel spacing between neighbouring cards, taken from the first two children; it stays 0 when
    /// there are fewer than two cards.
    /// </summary>
    private int objectDistance;
    /// <summary>
    /// Index of the card to snap to; the snap target x is minObjectNum * -objectDistance.
    /// </summary>
    private int minObjectNum;
    private int currentObjectNum;
    /// <summary>
    /// Works backwards: true stops the snapping in Update, and false starts it. It starts as true,
    /// so nothing moves before the first input.
    /// </summary>
    private bool dragging = true;
    private float hideSpeed = 5f;
    private bool _cycleAfterLerp;
    private ScrollRect _scrollRect;
    
    public static event Action<DragonCageInfo> OnDragFinished;
    public static event Action<DraggableCage> UpdateCageViewFinished;
    public static event Action UpdateCaptionWithEmptyLine;

    private void OnEnable()
    {
        DropZone.OnCageDroppedCallback += OnCageDroppedCallback;
        TutorialLevelSelector.OnFireDragonTutor += OnFireDragonTutor;
        // Removing the handler before adding it keeps a single subscription if OnEnable runs
        // again.
        DraggableCage.TapDetected -= DraggableCageOnTapDetected;
        DraggableCage.TapDetected += DraggableCageOnTapDetected;
        UpdateCaptionOfScroll();
    }

    private void OnDisable()
    {
        DropZone.OnCageDroppedCallback -= OnCageDroppedCallback;
        TutorialLevelSelector.OnFireDragonTutor -= OnFireDragonTutor;
        DraggableCage.TapDetected -= DraggableCageOnTapDetected;
    }

    private void Start()
    {
        _scrollRect = GetComponent<ScrollRect>();
        currentObjectNum = minObjectNum = 0;
        // With zero or one child there is nothing to scroll, so distance is never set up and the
        // first card is shown as it is.
        if (content.childCount < 2)
        {
            if (content.childCount > 0)
            {
                objects.Add(content.GetChild(0).GetComponent<RectTransform>());
                UpdatedCageView(content.GetChild(0).GetComponent<DraggableCage>());
            }
            
            return;
        }

        distance = new float[content.childCount];
        for (int i = 0; i < content.childCount; i++)
        {
            objects.Add(content.GetChild(i).GetComponent<RectTransform>());
        }

        // Cast to int truncates, e.g. x 0 and 350.7 give 350.
        objectDistance = (int)Mathf.Abs(objects[1].anchoredPosition.x - objects[0].anchoredPosition.x);
        UpdatedCageView(content.GetChild(0).GetComponent<DraggableCage>());
    }

    void Update()
    {
        if (!dragging)
        {
            // With objectDistance 300 and minObjectNum 2 the target is x = -600.
            LerpToObject(minObjectNum * -objectDistance, defaultSpeed);
        }
    }

    void LerpToObject(int targetPos, float speed)
    {
        // At 60 fps with speed 10 each frame covers about 16% of the remaining gap, so the motion
        // slows as it nears the target.
        float newX = Mathf.Lerp(content.anchoredPosition.x, targetPos, Time.deltaTime * speed);
        Vector2 newPosition = Vector3.zero;
        // Within 5 pixels the snap counts as done. Setting dragging to true stops further lerping,
        // and the landed card is shown.
        if (Mathf.Abs(targetPos - newX) <= 5)
        {
            newPosition = new Vector2(newX, content.anchoredPosition.y);

            dragging = true;
            UpdatedCageView(objects[minObjectNum].GetComponent<DraggableCage>());
            currentObjectNum = minObjectNum;
        }
        else
        {
            newPosition = new Vector2(newX, content.anchoredPosition.y);
        }

        content.anchoredPosition = newPosition;
        // Runs after every step, so cards that drift left of center are wrapped to the end while
        // the content is still moving.
        content.anchoredPosition = CycleIfToFarLeft();

    }
	
    void UpdatedCageView(DraggableCage cage)
    {
        if (cage != null)
        {
            // Turns dragging off for every card first, so at most one card can be dragged
            // afterwards.
            for (var i = 0; i < objects.Count; i++)
            {
                objects[i].GetComponent<DraggableCage>().CanDrag = false;
            }

            // Only the card at list index 0 becomes draggable.
            if (objects.Count > 0 && cage == objects[0].GetComponent<DraggableCage>())
            {
                cage.CanDrag = true;
            }

            if (cage.CanDrag)
            {
                emblemaImage.sprite = cage.emblemaSprite;
                dragonName.text = cage.DragonName;
            }

            // Hides the "new" marker once the card is shown, except on empty cages.
            if (cage.newStateObject.activeSelf && cage.cageInfo.cageType != CageType.EMPTY)
            {
                cage.newStateObject.SetActive(false);
            }

            if (cage.infoButtonObject != null)
            {
                if (cage.infoButtonObject.activeSelf)
                {
                    cage.infoButtonObject.GetComponent<Button>().onClick.AddListener(ShowInfoPanel);
                }
                else
                {
                    cage.infoButtonObject.GetComponent<Button>().onClick.RemoveListener(ShowInfoPanel);
                }
            }
            
            // isNew 0 means the card has not been shown yet; OnDragFinished fires and the flag is
            // set to 1, so it fires only once per cage.
            if (cage.cageInfo.isNew == 0)
            {
                if (OnDragFinished != null)
                {
                    OnDragFinished(cage.cageInfo);
                }

                cage.cageInfo.isNew = 1;
            }
        }

        // Raised even when cage is null, so listeners must handle null.
        if (UpdateCageViewFinished != null)
        {
            UpdateCageViewFinished(cage);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canScroll)
            return;
        // Stops any snap in progress so the finger controls the content.
        dragging = true;
        currentObjectNum = minObjectNum;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canScroll)
            return;

        // A release more than 10 pixels left of the press means next, more than 10 right means
        // previous; a smaller move just snaps back to the current card.
        var endDragContainer = objects[minObjectNum].GetComponent<DraggableCage>();
        //Next object
        if (eventData.pressPosition.x > eventData.position.x + 10)
        {
            if (minObjectNum != objects.Count - 1)
            {
                UpdatedCageView(endDragContainer);
                // countL must start at 0, because CheckIfWentToFarLeft adds to it once for each
                // card it wraps.
                countL = 0;
                CheckIfWentToFarLeft();
            }
        }

        //Previous Object
        else if (eventData.pressPosition.x < eventData.position.x - 10)
        {
            // Wraps first, which may set minObjectNum to 0, so no decrement follows.
            CheckIfWentToFarRight();
            if (minObjectNum != 0)
            {
                UpdatedCageView(endDragContainer);
                minObjectNum--;
            }
        }

        // Starts snapping to whatever minObjectNum now holds.
        dragging = false;
    }

    private void OnCageDroppedCallback()
    {
        // Drops the current card from the list, so the next card moves into its index.
        objects.RemoveAt(minObjectNum);

        if (objects.Count == 0)
        {
            UpdateCaptionOfScroll();
            return;
        }

        // E.g. three cards with index 0 dropped leave two, and index 0 is refreshed at once. With
        // index 2 dropped, the index steps back to 1 and a snap starts.
        if (minObjectNum < objects.Count - 1 || (minObjectNum == 0 && objects.Count == 1))
        {            
            UpdatedCageView(objects[minObjectNum].GetComponent<DraggableCage>());
        }
        else
        {
            minObjectNum--;
            dragging = false;
        }
    }

    public void ShowInfoPanel()
    {
        infoPanel.gameObject.SetActive(true);
        infoPanel.SetText(objects[minObjectNum].GetComponent<DraggableCage>());
    }

    private void OnFireDragonTutor(DragonCageInfo cageInfo)
    {
        // The tutorial event is handled like a dropped cage.
        OnCageDroppedCallback();
    }

    private void UpdateCaptionOfScroll()
    {
        // Shows the empty caption only when content has no children left.
        if (content.childCount > 0)
        {
            return;
        }

        emblemaImage.enabled = false;
        dragonName.text = TextLocalization.Get("GoSaveDragonsText");
        if (UpdateCaptionWithEmptyLine != null)
        {
            UpdateCaptionWithEmptyLine();
        }
    }

    /// <summary>
    /// Number of cards wrapped during one next-swipe, used to shift the content back by the same
    /// amount.
    /// </summary>
    private int countL = 0;
    bool CheckIfWentToFarLeft()
    {
        if (objects.Count < 2)
        {
            return false;
        }

        // Moves the first child to the last sibling slot, and its list entry to the end, while it
        // sits more than 2 pixels left of center. Then it recurses until none qualify.
        RectTransform copyObject = content.GetChild(0).rectTransform();
        if (copyObject.position.x + 2 < center.position.x)
        {
            int siblingIndex = copyObject.GetSiblingIndex();
            copyObject.SetSiblingIndex(siblingIndex + objects.Count - 1);
            MoveListElementToNewPosition(0, objects.Count);
            countL++;
            CheckIfWentToFarLeft();
            minObjectNum = 0;
            return true;
        }
        else
        {

            // Runs only in the last recursive call, shifting right by objectDistance per wrapped
            // card so the cards stay put on screen.
            content.anchoredPosition = new Vector2(content.anchoredPosition.x + objectDistance *
                                                   countL, content.anchoredPosition.y);
        }
        return false;
    }

    private Vector2 CycleIfToFarLeft()
    {
        return MakeLeftCycle(0);
    }

    /// <summary>
    /// Works like CheckIfWentToFarLeft but returns the new position, and decrements minObjectNum
    /// once per wrap so the target stays on the same card.
    /// </summary>
    private Vector2 MakeLeftCycle(int count)
    {
        if (objects.Count < 2)
        {
            return content.anchoredPosition;
        }

        RectTransform copyObject = content.GetChild(0).rectTransform();
        if (copyObject.position.x + 2 < center.position.x)
        {
            int siblingIndex = copyObject.GetSiblingIndex();
            copyObject.SetSiblingIndex(siblingIndex + objects.Count - 1);
            MoveListElementToNewPosition(0, objects.Count);
            count++;
            minObjectNum--;
            return MakeLeftCycle(count);
        }

        return new Vector2(content.anchoredPosition.x + objectDistance *
                           count, content.anchoredPosition.y);
    }

    bool CheckIfWentToFarRight()
    {
        if (objects.Count < 2)
        {
            return false;
        }

        int count = 0;
        // Objects past half a spacing to the right are wrapped from the end to the front; e.g. x
        // 320 with spacing 300 gives count round(1.07) = 1, and x becomes 20.
        if (content.anchoredPosition.x + objectDistance / 2 > 0)
        {
            count = Mathf.RoundToInt(content.anchoredPosition.x / objectDistance);
            for (int i = 0; i < count; i++)
            {
                objects[objects.Count - 1].SetSiblingIndex(0);
                MoveListElementToNewPosition(objects.Count - 1, 0);
            }

            content.anchoredPosition = new Vector2(content.anchoredPosition.x - objectDistance * count, content.anchoredPosition.y);
            minObjectNum = 0;
        }
        return false;
    }

    /// <summary>
    /// E.g. with four items, moving 0 to 4 removes it first, so newIndex becomes 3 and the item
    /// ends up last.
    /// </summary>
    public void MoveListElementToNewPosition(int oldIndex, int newIndex)
    {
        var obj = objects[oldIndex];
        objects.RemoveAt(oldIndex);
        if (newIndex > oldIndex)
        {
            // The actual index of the object might be different from what you passed in as the parameter
            // because the object at the old index was removed.
            newIndex--;
        }
        objects.Insert(newIndex, obj);
    }
    
    
    
    private void DraggableCageOnTapDetected(DraggableCage draggableCage)
    {
        if (!canScroll)
            return;

        if (objects.Count < 2)
        {
            return;
        }

        // Starts at 1 because the card at index 0 is already the current one.
        for (int i = 1; i < objects.Count; i++)
        {
            if (objects[i].GetComponent<DraggableCage>() == draggableCage)
            {
                dragging = false;
                minObjectNum = i;

                _cycleAfterLerp = true;
            }
        }
    }
}
