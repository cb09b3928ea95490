/*
 * A cage in the inventory that the player drags onto a DropZone, and that later flies its dragon
 * to its place on the hill. On drag start the cage moves up to its parent's parent and stops
 * blocking raycasts so the drop zone under the pointer gets the drop. Pick-up and drop are
 * broadcast through static events that drop zones use for their preview. DropZone.OnDrop
 * overwrites parent, so OnEndDrag places the cage under that zone instead of returning it.
 * MoveToLevel asks the map to scroll and flies the dragon to its hill slot; once it sits,
 * EnableTargetDragon shows the hill dragon and raises OnDragonSittedDown, which lets the zone
 * destroy the cage.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DraggableCage : MonoBehaviour, IDragHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
    public Transform dragonToMove;
    public Transform parent;
    public SpriteRenderer outlineSpriteRenderer;
    public GameObject newStateObject;

    public GameObject infoButtonObject;

    public Sprite emblemaSprite;

    public  string dragonNameLocalizationKey;
    public string infoTextLocalizationKey;

    [TextArea(1, 3)]
    public string dragonInfoHelp;

    public DragonCageInfo cageInfo;

    public AnimationCurve dragonMoveToPosCurve;

    public int levelToScrollMap;
    public int coinsBonus;

    private bool _canDrag;
    private bool _isDraggingNow;

    private float _distanceToCamera;

    private int _index;

    private DragonHillInfoUI _dragonHillInfoUI;

    private Image _dragImage;

    public static event Action<int> OnScrollToLevel;

    public static event Action<Sprite> OnCagePickedUp;
    public static event Action OnCageDroppedDown;

    public static event Action<DragonHillInfoUI> OnDragonSittedDownCallback;
    public event Action OnDragonSittedDown;

    public event Action<int> OnCageBroken;

    public static event Action<DraggableCage> TapDetected;

    private void Awake()
    {
        // Used as the depth for ScreenToWorldPoint so the dragged cage keeps its distance from the
        // camera.
        _distanceToCamera = transform.position.z - Camera.main.transform.position.z;

        _dragImage = GetComponent<Image>();

        // The inspector text is replaced by the localized one on Awake.
        dragonInfoHelp = TextLocalization.Get(infoTextLocalizationKey);
    }

    public string DragonName
    {
        get { return TextLocalization.Get(dragonNameLocalizationKey); }
    }

    public bool CanDrag
    {
        get
        {
            return _canDrag;
        }

        set
        {
            _canDrag = value;
        }
    }

    /// <summary>
    /// When CanDrag is false no drag state is recorded, so OnEndDrag returns early as well.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!CanDrag) return;

        _isDraggingNow = true;

        parent = transform.parent;
        _index = transform.GetSiblingIndex();
        transform.SetParent(transform.parent.parent);
        // With raycasts passing through the cage, the DropZone under the pointer can receive
        // OnDrop.
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        outlineSpriteRenderer.gameObject.SetActive(true);

        if (OnCagePickedUp != null)
        {
            OnCagePickedUp(outlineSpriteRenderer.sprite);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanDrag) return;

        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _distanceToCamera));

        return;
    }

    /// <summary>
    /// Unity delivers OnDrop before OnEndDrag, so a parent set by a DropZone is already in place
    /// here.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_isDraggingNow)
        {
            return;
        }

        _isDraggingNow = false;

        transform.SetParent(parent);
        transform.SetSiblingIndex(_index);
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        outlineSpriteRenderer.gameObject.SetActive(false);

        if (OnCageDroppedDown != null)
        {
            OnCageDroppedDown();
        }
    }

    public void CageBroken()
    {
        if (OnCageBroken != null)
        {
            OnCageBroken(coinsBonus);
        }
    }

    public void MoveToLevel()
    {
        if (OnScrollToLevel != null)
        {
            OnScrollToLevel(levelToScrollMap);
        }

        GetComponent<Transform>().GetComponent<Animator>().enabled = false;

        // Uses CageInventoryUI when an instance exists, otherwise the first-mountain inventory.
        Transform dragonParent = CageInventoryUI.Instance
            ? CageInventoryUI.Instance.GetPositionOfDragonPlaceOnHill(cageInfo.cageType)
            : CageInventoryUIFirstMountain.Instance.GetPositionOfDragonPlaceOnHill(cageInfo.cageType);
        _dragonHillInfoUI = dragonParent.GetComponent<DragonHillInfoUI>();

        Animator dragonAnimator = dragonToMove.GetComponentInChildren<Animator>();

        // SetParent keeps the world position, so the dragon starts from where it was, offset from
        // the slot.
        dragonToMove.SetParent(dragonParent);

        dragonAnimator.Play("Fly");

        StartCoroutine(MoveDragonToHill(dragonToMove.rectTransform(), dragonAnimator));
    }

    /// <summary>
    /// Duration is distance over 1200 units per second: a start 600 units from the slot takes 0.5
    /// s. The position is the curve value times the start offset, so a value of 1 keeps the start
    /// and 0 reaches the slot; the final line snaps it to zero.
    /// </summary>
    IEnumerator MoveDragonToHill(RectTransform target, Animator anim)
    {
        Vector2 startPos = target.anchoredPosition;

        float time = 0;
        float progress = 0;

        float duration = Vector2.Distance(startPos, Vector2.zero) / 1200f;

        while (progress < 1)
        {
            time += Time.deltaTime;
            progress = time / duration;

            if (progress >= 1)
                progress = 1;

            target.anchoredPosition = dragonMoveToPosCurve.Evaluate(progress) * (startPos);

            yield return null;
        }

        target.anchoredPosition = Vector3.zero;
        anim.Play("Sit");

        // Waits for the length of the state the animator reports as current before showing the
        // hill dragon.
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);

        EnableTargetDragon();

        if (OnDragonSittedDownCallback != null)
        {
            OnDragonSittedDownCallback(_dragonHillInfoUI);
        }
    }

    /// <summary>
    /// Destroys the flying dragon and shows the hill's own dragon; when MoveToLevel never ran, the
    /// slot is looked up again by cage type.
    /// </summary>
    public void EnableTargetDragon()
    {
        if (OnDragonSittedDown != null)
        {
            OnDragonSittedDown();
        }

        Destroy(dragonToMove.gameObject);

        if(_dragonHillInfoUI != null)
        {
            _dragonHillInfoUI.dragonObject.SetActive(true);
        }
        else if(CageInventoryUI.Instance)
        {
            CageInventoryUI.Instance.GetPositionOfDragonPlaceOnHill(cageInfo.cageType).GetComponent<DragonHillInfoUI>().dragonObject.SetActive(true);
        }
        else
        {
            CageInventoryUIFirstMountain.Instance.GetPositionOfDragonPlaceOnHill(cageInfo.cageType).GetComponent<DragonHillInfoUI>().dragonObject.SetActive(true);

        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Every tap is broadcast with this cage, whether or not it can be dragged.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (TapDetected != null)
        {
            TapDetected(this);
        }
    }
}
