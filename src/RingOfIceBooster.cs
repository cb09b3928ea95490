/*
 * The ring-of-ice button of the in-level booster window (on CharacterBoostersCanvas, whose button
 * calls OnButtonClick): Activated tells the canvas a charge is spent, ButtonClick sets the ring of
 * ice and the companion dragons off.
 */
using System;
using UnityEngine;

public class RingOfIceBooster : MonoBehaviour
{
    public static event Action ButtonClick;

    public event Action Activated;

    public void OnButtonClick()
    {
        if (Activated != null)
        {
            Activated();
        }

        if (ButtonClick != null)
        {
            ButtonClick();
        }
    }
}
