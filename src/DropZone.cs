/*
 * A slot that takes one dropped cage, shows a preview of a picked-up cage while it is empty, and
 * removes the cage once its dragon sits on the hill. OnCageDropped reports the cage's timeToOpen,
 * both on a live drop and for a cage found under the zone when the inventory is set up and the
 * start drag finishes.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropZone : MonoBehaviour, IDropHandler
{
    public DraggableCage cage;
    public Image cagePreviewImage;

    private Image _cageOutline;

    /// <summary>
    /// Empty means no child transforms; a cage placed here by OnEndDrag becomes a child, so the
    /// zone then refuses further drops and previews.
    /// </summary>
    public bool CanDropCage
    {
        get
        {
            return transform.childCount == 0;
        }
    }

    public event Action<int> OnCageDropped;

    public static event Action OnCageDroppedCallback;

    private void OnEnable()
    {
        DraggableCage.OnCagePickedUp += OnCagePickedUp;
        DraggableCage.OnCageDroppedDown += OnCageDroppedDown;
        CageInventoryUI.OnInventoryIsInited += OnInventoryIsInited;
        CageInventoryUIFirstMountain.OnInventoryIsInited += OnInventoryIsInited;
        VerticalScrollRectSnap.OnStartDragFinished += OnStartDragFinished;
    }

    void Start()
    {
        _cageOutline = GetComponent<Image>();
    }

    private void OnDisable()
    {
        DraggableCage.OnCagePickedUp -= OnCagePickedUp;
        DraggableCage.OnCageDroppedDown -= OnCageDroppedDown;

        CageInventoryUI.OnInventoryIsInited -= OnInventoryIsInited;
        CageInventoryUIFirstMountain.OnInventoryIsInited -= OnInventoryIsInited;

        VerticalScrollRectSnap.OnStartDragFinished -= OnStartDragFinished;
    }

    /// <summary>
    /// Picks up a cage that is already under this zone when the inventory is set up.
    /// </summary>
    void OnInventoryIsInited()
    {
        cage = GetComponentInChildren<DraggableCage>();
    }

    /// <summary>
    /// Subscribes to that cage and reports its open time, as a live drop would.
    /// </summary>
    void OnStartDragFinished()
    {
        if (cage != null)
        {
            cage.OnDragonSittedDown += OnDragonSittedDown;

            if (OnCageDropped != null)
            {
                OnCageDropped(cage.cageInfo.timeToOpen);
            }
        }
    }

    /// <summary>
    /// Setting cage.parent makes OnEndDrag parent the cage here, and CanDrag false keeps it from
    /// being dragged out again.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if (!CanDropCage) return;

        cage = eventData.pointerDrag.GetComponent<DraggableCage>();
        if (cage != null)
        {
            cage.OnDragonSittedDown += OnDragonSittedDown;
            cage.parent = transform;
            cage.transform.position = cage.parent.position;
            cage.CanDrag = false;
            cagePreviewImage.enabled = false;

            _cageOutline.enabled = false;

            if (cage.newStateObject.activeSelf)
            {
                cage.newStateObject.SetActive(false);
            }

            if (cage.infoButtonObject != null && cage.infoButtonObject.activeSelf)
            {
                cage.infoButtonObject.SetActive(false);
            }

            if (OnCageDropped != null)
            {
                OnCageDropped(cage.cageInfo.timeToOpen);
            }
            if (OnCageDroppedCallback != null)
            {
                OnCageDroppedCallback();
            }
        }
        
    }

    void OnCagePickedUp(Sprite sprite)
    {
        if (CanDropCage)
        {
            cagePreviewImage.sprite = sprite;
            cagePreviewImage.enabled = true;
            _cageOutline.enabled = true;
        }
    }

    void OnCageDroppedDown()
    {
        if (CanDropCage)
        {
            cagePreviewImage.sprite = null;
            cagePreviewImage.enabled = false;

            _cageOutline.enabled = false;
        }
    }

    /// <summary>
    /// Unsubscribes before destroying, and clears cage so a later OnStartDragFinished skips it.
    /// </summary>
    void OnDragonSittedDown()
    {
        cage.OnDragonSittedDown -= OnDragonSittedDown;
        Destroy(cage.gameObject);
        cage = null;
    }
}
