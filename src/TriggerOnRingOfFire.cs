/*
 * Fires the sibling TriggerObject's events from TringgerOnRing at most once per 0.9 seconds,
 * without its tag and disable-after checks.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TriggerObject))]
public class TriggerOnRingOfFire : MonoBehaviour
{
    private TriggerObject _triggerObject;
    private bool _onCooldown;
    private float _coolDown = 0.9f;

    private void OnEnable()
    {
        _triggerObject = GetComponent<TriggerObject>();
    }

    public void TringgerOnRing()
    {
        if (_onCooldown)
            return;

        // The coroutine runs up to its first yield at once, so _onCooldown is already true before
        // SendMessage; a repeat call made by a listener is ignored.
        StartCoroutine(Cooldown());
        _triggerObject.SendMessage();
    }

    private IEnumerator Cooldown()
    {
        _onCooldown = true;
        yield return new WaitForSeconds(_coolDown);
        _onCooldown = false;
    }
}
