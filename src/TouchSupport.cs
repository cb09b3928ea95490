/*
 * Touch control area. Pointer down and up on this UI element set a static pressed flag, which
 * raises ControlAreaTouchedUntouched on each change. Drag events and finger 0 keep tapPostion
 * current. Each fresh press opens a 0.15 s click window, and two releases inside such windows no
 * more than 0.5 s apart raise DoubleTap. The canvas and protect button are copied to static fields
 * so the static properties can exclude the button's corner.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchSupport : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler
{
    private static bool _controllAreaPressed;
    public static Vector2 tapPostion;


    public Image protectButton;
    private static Image _protectButton;
    private static RectTransform _protectButtonRect;

    public Canvas canvas;
    private static Canvas _canvas;

    /// <summary>
    /// Returns the screen x where the protect button begins and the button's height, in pixels. For
    /// example, a 100x80 button at scale factor 2 on a 1080-wide screen gives (880, 160). A
    /// disabled Image gives (Screen.width, 0).
    /// </summary>
    public static Vector2 ButtonProtectBounds
    {
        get
        {
            if (_protectButton.enabled)
                return new Vector2(Screen.width - ((_protectButtonRect.rect.width) * _canvas.scaleFactor), (_protectButtonRect.rect.height) * _canvas.scaleFactor);
            else
                return new Vector2(Screen.width, 0);
        }
    }

    public static bool ControllAreaPressed
    {

        get
        {
            // A tap inside the bottom-right rectangle the protect button covers clears the stored
            // flag directly, without raising ControlAreaTouchedUntouched.
            if(_protectButton.gameObject.activeSelf)
            { 
                if(tapPostion.x > (Screen.width - ((_protectButtonRect.rect.width) * _canvas.scaleFactor)))
                { 
                    if(tapPostion.y < (_protectButtonRect.rect.height) * _canvas.scaleFactor)
                    { 
                        _controllAreaPressed = false;
                    }

                }
            }

            // During a press's click window the area reads as not pressed, even though the event
            // has already reported true.
            return _controllAreaPressed && !_isWaitingClick;

        } 
           
        set
        {
                if (value != _controllAreaPressed)
                    SendControlMessage(value);
                _controllAreaPressed = value;
        }
    }
    public static event Action<bool> ControlAreaTouchedUntouched;

    void Awake()
    {
        _canvas = canvas;

        _protectButtonRect = protectButton.rectTransform;
        _protectButton = protectButton;

        _isWaitingClick = false;
    }

    void OnDisable()
    {
        _controllAreaPressed = false;
        tapPostion = Vector2.zero;
    }

    public void OnDown()
    {
        ControllAreaPressed = true;
    }

    public void OnUp()
    {
        ControllAreaPressed = false;

    }

    private IEnumerator _upWait;
    private static bool _isWaitingClick;

    public static Action DoubleTap;

    private int _clickNum;

    private float _firstClickTime;

    public void OnPointerDown(PointerEventData eventData)
    {
        // A new press while the area is held is ignored, so the click window and the event stay
        // with the first press.
        if (_controllAreaPressed) {
           return;
        }

        if (_upWait == null)
        {
            _upWait = FirstUpWait();
            StartCoroutine(_upWait);
        }

        OnDown();
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
       
        OnUp();
        OnPointerClick(eventData);
    }

    IEnumerator FirstUpWait()
    {
        _isWaitingClick = true;

        yield return new WaitForSeconds(0.15f);
        _isWaitingClick = false;
        _clickNum = 0;
        _upWait = null;
    }

    void Update()
    {
        if (_controllAreaPressed)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.fingerId == 0)
                {
                    tapPostion = t.position;
                    break;
                }
            }
        }
    }  

    private static void SendControlMessage(bool val)
    {
        if (ControlAreaTouchedUntouched != null)
            ControlAreaTouchedUntouched.Invoke(val);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_controllAreaPressed)
            tapPostion = eventData.position;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isWaitingClick)
        {
            _clickNum++;

            if (_upWait != null) StopCoroutine(_upWait);
            _upWait = null;
            _isWaitingClick = false;

            // For example, two taps released 0.10 s and 0.40 s after the first press, each within
            // its own window, count 1 then 2 and raise DoubleTap. A release after its window
            // closes resets the count instead.
            if (_clickNum == 1) {

                _firstClickTime = Time.time;

            } else if (_clickNum == 2 && Mathf.Abs(Time.time - _firstClickTime) <= 0.5f)
            {
                if (DoubleTap != null)
                    DoubleTap();
                _clickNum = 0;
            }
            else
            {
                _firstClickTime = 0;
                _clickNum = 0;
            }

        }
        else
        {
            _clickNum = 0;
        }

    }
}
