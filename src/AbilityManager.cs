/*
 * Base component for abilities. It holds the selected ability and static events that derived
 * components raise through protected helpers, so listeners subscribe once and hear every instance.
 * Each helper checks for subscribers before invoking its event.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class AbilityManager : MonoBehaviour {

    public enum ActiveAbilities
    {
        /// <summary>
        /// None takes -1, so values 0 to 3 line up with the indices handled by SelectAbilitie.
        /// </summary>
        None = -1,
        FireBall = 0,
        Iceball = 1,
        Shield = 2,
        Electro = 3
    }

    public ActiveAbilities ability = ActiveAbilities.FireBall;
    /// <summary>
    /// Static, so it is shared by every AbilityManager, and enabling any instance clears it.
    /// </summary>
    public static bool pausedWhileUnderModal = false;

    public static event Action<float> OnAbilityReoadCallback;
    public static event Action<float> OnAbilityUsedCallback;
    public static event Action OnAbilityInstantReloadedCallback;
    public static event Action OnAbilityFiredCallback;
    public static event Action OnAbilityEndFireCallback;
    public static event Action OnAbilityTimeIsUpCallback;

    private void OnEnable()
    {
        pausedWhileUnderModal = false;
    }

    protected void OnAbilityReload(float reloadTime)
    {
        // An event with no handlers is null, so the check skips raising it when nobody listens.
        if(OnAbilityReoadCallback != null)
        {
            OnAbilityReoadCallback(reloadTime);
        }
    }

    protected void OnAbilityUsed(float usedValue)
    {
        if (OnAbilityUsedCallback != null)
        {
            OnAbilityUsedCallback(usedValue);
        }
    }

    protected void OnAbilityInstantReloaded()
    {
        if (OnAbilityInstantReloadedCallback != null)
        {
            OnAbilityInstantReloadedCallback();
        }
    }

    protected void OnAbilityFired()
    {
        if (OnAbilityFiredCallback != null)
        {
            OnAbilityFiredCallback();
        }
    }

    protected void OnAbilityEndFire()
    {
        if(OnAbilityEndFireCallback != null)
        {
            OnAbilityEndFireCallback();
        }
    }

    protected void OnAbilityTimeIsUp()
    {
        if(OnAbilityTimeIsUpCallback != null)
        {
            OnAbilityTimeIsUpCallback();
        }
    }
}
