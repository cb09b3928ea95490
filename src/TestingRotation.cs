/*
 * Turns a circular drag gesture into manual scrubbing of a frozen legacy Animation on
 * targetToRorate, and mirrors that progress on one of two door clips on doorsAnimation. OnDrag
 * maps each pointer move into this transform's local space and classifies its quadrant and turn
 * direction. On a qualifying move, OnClockwiseMovement adds the frame's deltaTime to
 * _animDuration. Every clip is held at speed 0, so only normalizedTime values derived from
 * _animDuration move them. On completion with all medals the real gate clip is released and
 * OnGatesOpened fires; otherwise the rotation and the fake gate rewind.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestingRotation : MonoBehaviour, IDragHandler, IEndDragHandler {
    public Transform targetToRorate;
    public Animation doorsAnimation;
    public GameObject arrow;

    public event System.Action<GatesUI> OnGatesOpened;

    private Animation _anim;
    private AnimationState _state;
    private AnimationState _doorState;
    private AnimationState _doorFakeState;
    /// <summary>
    /// Accumulated drag time in seconds; every normalizedTime set in this class is derived from it.
    /// </summary>
    private float _animDuration;
    private bool _isStarted;
    private GatesUI _gatesUI;

    private Vector3 _previousTouchPos = Vector3.zero;

    /// <summary>
    /// OnEnable runs before Start, so _gatesUI is ready when Start reads it. _anim is only assigned
    /// in Start, which is why the _isStarted guard limits the pose reapply to later re-enables.
    /// </summary>
    private void OnEnable() {
        _gatesUI = doorsAnimation.GetComponent<GatesUI>();
        if (_isStarted) { UpdateMacanimAnimation(); }
    }

    private void Start () {
        _anim = targetToRorate.GetComponent<Animation>();
        _state = _anim["balk_rotation"];
        if (!_isStarted) {
            UpdateMacanimAnimation();
            _isStarted = true;
        }

        _doorState = doorsAnimation["gates_Open"];
        _doorFakeState = doorsAnimation["gates_Open_fake"];

        // Only one door clip is played, chosen by medal state, and both are then frozen so that
        // drag progress alone drives them.
        doorsAnimation.Play(_gatesUI.IsAllMedalsCollected ? _doorState.name : _doorFakeState.name);
        _doorState.speed = _doorFakeState.speed = 0f;
        // An already opened gate is shown at the last frame of its clip.
        if (_gatesUI.IsGatesOpened) {
            _doorState.normalizedTime = 1f;
        }
    }

    public void OnDrag(PointerEventData eventData) {
        // Once the rotation clip has reached its end, further drags are ignored.
        if (_state.normalizedTime != 1f) {
            // The current and previous screen positions both go into this transform's local space,
            // so quadrants are measured around its pivot. _previousTouchPos starts at zero, so the
            // first move is compared against the screen origin.
            Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
            Vector3 newPos = transform.InverseTransformPoint(pos);
            Vector3 prevPos = Camera.main.ScreenToWorldPoint(_previousTouchPos);
            Vector3 prevNewPos = transform.InverseTransformPoint(prevPos);
            _previousTouchPos = eventData.position;

            Quarters quarter = GetQuarter(newPos.x, newPos.y);
            Direction direction = GetDirection(newPos.x, prevNewPos.x, newPos.y, prevNewPos.y, quarter);

            // Only moves that GetDirection reports as COUNTER_CLOCKWISE advance the scrub;
            // CLOCKWISE and NONE do nothing.
            if (direction == Direction.COUNTER_CLOCKWISE) {
                OnClockwiseMovement();
                LevelSelectorSounds.Instance.PlayWheelSound(true);
            }
        }
    }

    private void UpdateMacanimAnimation() {
        _anim.Play(_state.name);
        _state.normalizedTime = Mathf.Clamp01(_animDuration / _state.length);
        _state.speed = 0f;
    }

    private void OnClockwiseMovement() {
        if (_gatesUI.IsGatesOpened) { return; }
        // Progress depends on time spent dragging, not on distance: with a 2 s clip, 1 s of
        // qualifying drag frames gives a normalizedTime of 0.5.
        _animDuration += Time.deltaTime;
        _state.normalizedTime = Mathf.Clamp01(_animDuration / _state.length);
        if (_gatesUI.IsAllMedalsCollected) {
            _doorState.normalizedTime = Mathf.Clamp01(_animDuration / _doorState.length);
            if (_state.normalizedTime == 1f) {
                LevelSelectorSounds.Instance.PlayGateOpenSound();
                // Speed 1 lets the real gate clip play on from its scrubbed position. The
                // rotation's parent object is then hidden.
                _doorState.speed = 1f;
                arrow.SetActive(false);
                if (OnGatesOpened != null) { OnGatesOpened(_gatesUI); }
                targetToRorate.parent.gameObject.SetActive(false);
            }
        }
        else {
            _doorFakeState.normalizedTime = Mathf.Clamp01(_animDuration / _doorFakeState.length);
            // Without all medals, reaching the end resets the rotation and the fake gate to 0, so
            // the wheel can be turned again.
            if (_state.normalizedTime == 1f) {
                _animDuration = 0f;
                _state.normalizedTime = _doorFakeState.normalizedTime = 0f;
            }
        }
    }

    /// <summary>
    /// Points on an axis belong to both neighbouring quadrants, and the first matching branch wins:
    /// (0,0) is TOP_RIGHT_QUARTER and (0,-1) is BOTTOM_RIGHT_QUARTER. NONE results only when every
    /// comparison fails, as with NaN.
    /// </summary>
    Quarters GetQuarter(float x, float y) {
        Quarters quarter = Quarters.NONE;
        if (y >= 0 && x >= 0) {
            quarter = Quarters.TOP_RIGHT_QUARTER;
        }
        else if (y <= 0 && x >= 0) {
            quarter = Quarters.BOTTOM_RIGHT_QUARTER;
        }
        else if (y <= 0 && x <= 0) {
            quarter = Quarters.BOTTOM_LEFT_QUARTER;
        }
        else if (y >= 0 && x <= 0) {
            quarter = Quarters.TOP_LEFT_QUARTER;
        }

        return quarter;
    }

    /// <summary>
    /// A move with no vertical change is NONE. In each quadrant one pairing of x and y movement
    /// counts as CLOCKWISE and every other move as COUNTER_CLOCKWISE. In TOP_RIGHT_QUARTER, a move
    /// from (1,2) to (1.5,1) has prevX&lt;=x and prevY&gt;y, so it is CLOCKWISE; the reverse move
    /// is COUNTER_CLOCKWISE.
    /// </summary>
    Direction GetDirection(float x, float prevX, float y, float prevY, Quarters quarter) {
        if (prevY == y) {
            return Direction.NONE;
        }

        Direction direction = Direction.COUNTER_CLOCKWISE;
        switch (quarter) {
            case Quarters.TOP_RIGHT_QUARTER:
                if(prevX <= x) {
                    if(prevY > y) {
                        direction = Direction.CLOCKWISE;
                    }
                }
            break;
            case Quarters.BOTTOM_RIGHT_QUARTER:
                if(prevX >= x) {
                    if(prevY > y) {
                        direction = Direction.CLOCKWISE;
                    }
                }
            break;
            case Quarters.BOTTOM_LEFT_QUARTER:
                if(prevX >= x) {
                    if(prevY < y) {
                        direction = Direction.CLOCKWISE;
                    }
                }
            break;
            case Quarters.TOP_LEFT_QUARTER:
                if(prevX <= x) {
                    if(prevY < y) {
                        direction = Direction.CLOCKWISE;
                    }
                }
            break;
        }

        return direction;
    }

    public void OnEndDrag(PointerEventData eventData) {
        LevelSelectorSounds.Instance.PlayWheelSound(false);
    }

    enum Quarters {
        NONE = -1,
        TOP_RIGHT_QUARTER = 0,
        BOTTOM_RIGHT_QUARTER,
        BOTTOM_LEFT_QUARTER,
        TOP_LEFT_QUARTER
    }

    enum Direction {
        CLOCKWISE,
        COUNTER_CLOCKWISE,
        NONE
    }
}
