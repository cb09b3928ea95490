/*
 * Keeps a scrollable panel inside a horizontal range and recentres it vertically. It also locks
 * each drag to a single axis. On start it jumps the panel to the focus point of the current
 * chapter. Each frame, unless zooming, it eases any axis not being dragged: Y toward 0, and X
 * toward -230 or the right-hand limit once the panel has passed them. OnBeginDrag turns both
 * ScrollRectUI axes off, OnDrag turns one back on once the pointer moves far enough, and OnEndDrag
 * clears the lock.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public RectTransform panel;
    public RectTransform center;
    public float defaultSpeed = 10;
    public float verticalVelocity = 1f;
    public bool IsZooming { get; set; }
    protected bool DraggingX
    {
        get { return _draggingX; }
        set
        {
            // When set true, this enables horizontal scrolling and disables vertical scrolling.
            // When set false, it only re-enables horizontal scrolling.
            if (_draggingX == value)
                return;
            _draggingX = value;
            if (_draggingX)
            {
                _scrollRectUI.horizontal = true;
                _scrollRectUI.vertical = false;
            }
            else
                _scrollRectUI.horizontal = true;


        }
    }
    protected bool DraggingY
    {
        get { return _draggingY; }
        set
        {
            if (_draggingY == value)
                return;
            _draggingY = value;
            if (_draggingY)
            {
                _scrollRectUI.horizontal = false;
                _scrollRectUI.vertical = true;
            }
            else
                _scrollRectUI.vertical = true;


        }
    }
    private bool _draggingX;
    private bool _draggingY;

    private UnityEngine.UI.ScrollRectUI _scrollRectUI;
    private RectTransform _scrollRect;
    public RectTransform[] chaptersFocusPoints;

    void Start()
    {
        _scrollRectUI = GetComponent<ScrollRectUI>();
        _scrollRect = GetComponent<RectTransform>();
        // A child ChapterUI must be named after the current chapter, and its position in the child
        // list selects the focus point.
        var chapterIndex = Array.FindIndex(panel.GetComponentsInChildren<ChapterUI>(), n => n.name == ChaptersManager.Instance.CurrentChapter);
        panel.anchoredPosition = new Vector2(chaptersFocusPoints[chapterIndex].anchoredPosition.x, panel.anchoredPosition.y);
    }


    void Update()
    {
        if (IsZooming)
            return;
        if (!DraggingX)
            LerpX();
        if (!DraggingY)
            LerpY();

    }
    private void LerpY()
    {
        if (panel.anchoredPosition.y == 0)
            return;

        float value = Mathf.Lerp(panel.anchoredPosition.y, 0, defaultSpeed * Time.deltaTime);
        if (Mathf.Abs(value) <= 0.5f)
            value = 0f;
        panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, value);
    }

    private void LerpX()
    {
        // Inside the allowed range nothing happens. For example, a panel 2000 wide in an 800-wide
        // view may rest between -230 and -(2000 - 800 - 230) = -970.
        if (panel.anchoredPosition.x < -230f)
        {
            if (panel.anchoredPosition.x > -(panel.rect.width - _scrollRect.rect.width - 230f))
                return;
        }
        if (_scrollRectUI.horizontalDamping != 0.1f)
            _scrollRectUI.horizontalDamping = 0.1f;
        var scrollTo = panel.anchoredPosition.x >= -230f ? -230f : -(panel.rect.width - _scrollRect.rect.width - 230f);
        // At defaultSpeed 10 and a 0.016-second frame, each frame covers 16% of the remaining
        // distance.
        var value = Mathf.Lerp(panel.anchoredPosition.x, scrollTo, defaultSpeed * Time.deltaTime);
        var newPosition = Vector2.zero;
        // Snapping within 0.5 units ends the ease instead of approaching the target forever.
        if (Mathf.Abs(scrollTo - value) <= 0.5f)
            newPosition = new Vector2(scrollTo, panel.anchoredPosition.y);
        else
            newPosition = new Vector2(value, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _scrollRectUI.vertical = false;
        _scrollRectUI.horizontal = false;
        // The low damping is chosen when the drag starts at or past the left limit moving right,
        // or at or past the right limit moving left. Any other drag start gets 1.
        if ((panel.anchoredPosition.x >= -230f && panel.anchoredPosition.x <= 0f && eventData.delta.x > 0f)
              || (panel.anchoredPosition.x <= -(panel.rect.width - _scrollRect.rect.width - 230f) && (panel.anchoredPosition.x >= -panel.rect.width) && eventData.delta.x < 0))

            _scrollRectUI.horizontalDamping = 0.1f;
        else
            _scrollRectUI.horizontalDamping = 1f;

    }

    public void OnDrag(PointerEventData eventData)
    {
        // The axis is chosen once per drag. Horizontal is checked first, so a diagonal move past 5
        // units on both axes locks X.
        if (DraggingX || DraggingY)
            return;
        if (!DraggingY)
            if (eventData.pressPosition.x > eventData.position.x + 5f || eventData.pressPosition.x < eventData.position.x - 5f)
            {
                DraggingX = true;
                return;
            }
        if (!DraggingX)
            if (eventData.pressPosition.y > eventData.position.y + 5f || eventData.pressPosition.y < eventData.position.y - 5f)
                DraggingY = true;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // With no axis locked, Update resumes easing both axes.
        DraggingX = DraggingY = false;
    }
}
