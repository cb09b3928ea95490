/*
 * Turns parameterless method calls into events. Each public method raises one event if it has
 * listeners. The drop uses a serialized UnityEvent, and the appear sound uses a static event
 * shared by every instance. Empty deliberately does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class BoosterPanelDragonRope : MonoBehaviour
{
    public UnityEvent DragonDropComplete;
    
    /// <summary>
    /// This event is static, so its listeners get sound requests from every rope instance.
    /// </summary>
    public static event Action DragonAppearSoundRequest;

    public event Action DragonAppear;

    public event Action CounterChanged;

    public event Action AnimationEnded;

    public void OnDropComplete()
    {
        if (DragonDropComplete != null)
        {
            DragonDropComplete.Invoke();
        }
    }

    public void DragonAppearEvent()
    {
        if (DragonAppear != null)
        {
            DragonAppear();
        }
    }

    public void CounterChangedEvent()
    {
        if (CounterChanged != null)
        {
            CounterChanged();
        }
    }


    public void AnimationEndedEvent()
    {
        if (AnimationEnded != null)
        {
            AnimationEnded();
        }
    }

    public void DragonAppearSoundPlayNeeded()
    {
        if (DragonAppearSoundRequest != null)
        {
            DragonAppearSoundRequest();
        }
    }

    public void Empty()
    {
    }
}
