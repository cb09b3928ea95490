/*
 * The fury button of the in-level booster window (on CharacterBoostersCanvas, whose button calls
 * OnButtonClick): Activated tells the canvas a fury charge is spent.
 */
using System;
using UnityEngine;

public class FuryBooster : MonoBehaviour
{
    public event Action Activated;

    public void OnButtonClick()
    {
        if (Activated != null)
        {
            Activated();
        }
    }
}
