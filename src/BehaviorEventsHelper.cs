/*
 * Forwards animation events and Unity lifecycle callbacks to UnityEvents set up in the inspector,
 * so responses can be wired without code. The two public handlers are meant to be called by
 * animation events on the same object. Start, OnEnable and OnDisable fire their matching events
 * when Unity calls them. Each call is skipped when its serialized event is null.
 */
using UnityEngine;

public class BehaviorEventsHelper : MonoBehaviour
{

    [SerializeField] UnityEngine.Events.UnityEvent OnAnimationEvent;
    [SerializeField] UnityEngine.Events.UnityEvent OnOtherAnimationEvent;
    [SerializeField] UnityEngine.Events.UnityEvent OnEnableEvent;
    [SerializeField] UnityEngine.Events.UnityEvent OnDisableEvent;
    [SerializeField] UnityEngine.Events.UnityEvent OnStartEvent;

    public void OnAnimationEventHandler()
    {
        if (OnAnimationEvent != null)
        {
            OnAnimationEvent.Invoke();
        }
    }

    public void OnOtherAnimationEventHandler()
    {
        if (OnOtherAnimationEvent != null)
        {
            OnOtherAnimationEvent.Invoke();
        }
    }

    void Start()
    {
        if (OnStartEvent != null)
        {
            OnStartEvent.Invoke();
        }
    }

    void OnEnable()
    {
        if (OnEnableEvent != null)
        {
            OnEnableEvent.Invoke();
        }
    }

    void OnDisable()
    {
        if (OnDisableEvent != null)
        {
            OnDisableEvent.Invoke();
        }
    }
}
