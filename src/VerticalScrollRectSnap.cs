/*
 * Snaps a vertically scrolled list of level items to one item at a time. A user drag of more than
 * 10 units moves the target index minObjectNum by one. Update then eases the content's y toward
 * minObjectNum * -objectDistance until it is within 0.5 units, when position and end-of-drag
 * events are raised. Coroutines move the content directly for scroll-to-level requests and the
 * intro scroll, and set startFromSelectedItem to pause the easing. At index 0 the ScrollRect's own
 * vertical movement is allowed only for downward drags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VerticalScrollRectSnap : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public static event System.Action OnZeroPosRiched;
    public static event System.Action OnStartDragFinished; 
    public static event System.Action OnScrollToLevelFinished;
    public static event System.Action<int> OnStopDragging; 
    public static event System.Action<int> OnDragging; 
    public static event System.Action<int> OnPosition;
    public static event System.Action<int> OnEndDraggingByUser;
    public static event System.Action OnBeginDragging;

    public RectTransform content;
    public RectTransform[] objects;
    public RectTransform center;
    public float defaultSpeed = 10f;
    public float scrollDownDuration = 2f;
    public bool startFromSelectedItem;

    /// <summary>
    /// True means no easing toward the snap point; OnEndDrag clears it, and LerpToObject sets it
    /// again on arrival.
    /// </summary>
    private bool dragging = true;
    private float[] distance;
    private float hideSpeed = 5f;
    /// <summary>
    /// The vertical spacing between the first two items, in anchored units.
    /// </summary>
    private int objectDistance;
    /// <summary>
    /// The index of the item the content is snapping or scrolling to; index 0 puts the content at y
    /// 0.
    /// </summary>
    private int minObjectNum;
    private int currentObjectNum;

    private ScrollRect _scrollRect;

    //temporarliy disable scrolling:
    [HideInInspector]
    public bool canScroll = true;


    private void OnEnable()
    {
        DraggableCage.OnScrollToLevel += ScrollToLevel;
        Transition.OnTransitionInFinshed += OnTransitionInFinshed;
        ArrowSignBehavior.OnScrollToStart += OnScrollToStart;
    }


    private void OnDisable()
    {
        DraggableCage.OnScrollToLevel -= ScrollToLevel;
        Transition.OnTransitionInFinshed -= OnTransitionInFinshed;
        ArrowSignBehavior.OnScrollToStart -= OnScrollToStart;
    }

    private void Start()
    {
        _scrollRect = this.GetComponent<ScrollRect>();
        _scrollRect.vertical = false;

        // With fewer than two children no spacing can be measured, so objectDistance stays 0 and
        // every snap target is y 0.
        currentObjectNum = minObjectNum = content.childCount;
        //if new - than not needed to build scroll holder:
        if (content.childCount < 2)
        {
            return; 
        }


        //to make poits of snape:
        objects = new RectTransform[content.childCount];
        distance = new float[objects.Length];

        //Get all object in middle line
        for (int i = 0; i < content.childCount; i++)
        {
            objects[i] = content.GetChild(i).GetComponent<RectTransform>();
        }

        //getting one object's distance
        objectDistance = (int)Mathf.Abs(objects[1].anchoredPosition.y - objects[0].anchoredPosition.y);
    }

    //when game object succesfully move in when arrives from upper scene
    void OnTransitionInFinshed()
    {
        StartCoroutine(ScrollContentToPos(0, scrollDownDuration));
    }

    /// <summary>
    /// Easing runs only while dragging is false and no scroll coroutine has set
    /// startFromSelectedItem.
    /// </summary>
    void Update()
    {
        // when game start from last open item
        if (startFromSelectedItem)
            return;

        if (!dragging)
        {
            LerpToObject(minObjectNum * -objectDistance, defaultSpeed);
        }
    }



    //Centering Back Algorithm
    void LerpToObject(int targetPos, float speed)
    {
        // Each frame moves by a fraction deltaTime * speed of the remaining gap, so the motion
        // slows near the target.
        var newY = Mathf.Lerp(content.anchoredPosition.y, targetPos, Time.deltaTime * speed);
        Vector2 newPosition = Vector3.zero;
        // Within 0.5 units the easing ends and the events fire once, because dragging turns true
        // and Update stops calling here.
        if (Mathf.Abs(targetPos - newY) <= 0.5f)
        {
            newPosition = new Vector2(content.anchoredPosition.x, newY);
            dragging = true;
            RichedPosition();
            UserDraggingFinishedEventSend();
        }
        else
        {
            newPosition = new Vector2(content.anchoredPosition.x, newY);
        }
        content.anchoredPosition = newPosition;
    }
    
    
    IEnumerator ScrollContentToPosBySpeed(int item, System.Action callBack = null)
    {
        startFromSelectedItem = true;

        Vector2 targetPos = new Vector2(content.anchoredPosition.x, item * -objectDistance);
        while (Vector2.Distance(content.anchoredPosition, targetPos) > 1f)
        {
            // Steps a fixed defaultSpeed * 3 units per frame, 30 with the default speed, until the
            // content is within 1 unit.
            content.anchoredPosition = Vector2.MoveTowards(content.anchoredPosition, targetPos, defaultSpeed * 3);
            yield return null;
        }

        content.anchoredPosition = targetPos;

        // Storing the index keeps Update's easing from pulling the content back to the previous
        // item.
        minObjectNum = item;

        startFromSelectedItem = false;

        RichedPosition();
        if (OnScrollToLevelFinished != null)
        {
            OnScrollToLevelFinished();
        }
        
        if (callBack != null)
        {
            callBack();
        }
    }
    


    IEnumerator ScrollContentToPos(int item, float duration)
    {
        startFromSelectedItem = true;

        float currentPosY = 0;
        float startPosY = content.anchoredPosition.y;
        float timer = 0.0f;
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            timer += Time.deltaTime;
            // A duration of 0 gives progress 1 on the first frame, so the move ends at once.
            progress = Mathf.Clamp01(timer / duration);
            currentPosY = Mathf.Lerp(startPosY, item * -objectDistance, progress);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, currentPosY);
            yield return null;
        }
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, item * -objectDistance);

        minObjectNum = item;

        startFromSelectedItem = false;


        // OnStartDragFinished is raised only after the frame with the final position has finished.
        yield return new WaitForEndOfFrame();

        if (OnStartDragFinished != null)
        {
            OnStartDragFinished();
        }
    }


    //Ultilities:
    private void RichedPosition()
    {
        // Index 0 raises OnZeroPosRiched instead of OnPosition.
        if (minObjectNum != 0)
        {
            if (OnPosition != null)
            {
                OnPosition(minObjectNum);
            }
        }
        else
        {
            if (OnZeroPosRiched != null)
            {
                OnZeroPosRiched();
            }
        }
    }

    private void UserDraggingFinishedEventSend()
    {
        if (OnEndDraggingByUser != null)
        {
            OnEndDraggingByUser(minObjectNum);
        }
    }


    public void ScrollToLevel(int level)
    {
        StartCoroutine(ScrollContentToPosBySpeed(level));
    }


    public void ScrollToLevel(int level, System.Action callBack)
    {
        StartCoroutine(ScrollContentToPosBySpeed(level, callBack));
    }


    private void OnScrollToStart()
    {
        StartCoroutine(ScrollContentToPosBySpeed(0));
    }


    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canScroll)
        {
            return;
        }
        dragging = true;
        currentObjectNum = minObjectNum;


        if (OnBeginDragging != null)
        {
            OnBeginDragging();
        }
    }
    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        if (!canScroll)
        {
            return;
        }
        if (minObjectNum == 0)
        {
            // At the top item the ScrollRect moves only while the pointer is below where it was
            // pressed.
            _scrollRect.vertical = eventData.pressPosition.y > eventData.position.y;
        }
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canScroll)
        {
            return;
        }
        dragging = false;

        // Drags of 10 units or less keep the same index, so the content eases back to it.
        if (eventData.pressPosition.y > eventData.position.y + 10)
        {
            //calculate next item to lerp if Cursor moving up
            if (minObjectNum < objects.Length - 1)
            {
                // The index is capped at the last item; with 5 items it stops at 4.
                minObjectNum++;
            }
        }
        else if (eventData.pressPosition.y < eventData.position.y - 10)
        {
            //curosr moving down
            if (minObjectNum != 0)
                minObjectNum--;
        }

        //vertical scrolling temporarily disabled while reaching zero object:
        _scrollRect.vertical = (!(minObjectNum == 0));

        //reach very zero position from other
        if (minObjectNum == 0 && OnPosition != null)
        {
            // OnPosition fires here for index 0 as well, while RichedPosition later sends
            // OnZeroPosRiched on arrival.
            OnPosition(minObjectNum);
        }
    }
    #endregion
}
