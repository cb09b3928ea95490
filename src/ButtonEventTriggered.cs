/*
 * Raises Down when the pointer is pressed on this UI element, before the button's click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonEventTriggered : MonoBehaviour, IPointerDownHandler
{
    public event Action Down;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Down != null)
        {
            Down();
        }
    }
}
