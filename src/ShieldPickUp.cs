/*
 * Gives a Player-tagged Character the Shield ability on contact and plays the pickup sound. It
 * then raises the per-instance ShieldPickedUp event and hides itself, reactivating after resetTime
 * seconds if isResetable is set.
 */
using UnityEngine;
using System;

public class ShieldPickUp : MonoBehaviour
{
    public AudioAttributeClass pickupSound;
    public MixerGroupAttributeClass audioGroupMixer;

    public bool isResetable = true;

    public float resetTime = 2.5f;

    public event Action ShieldPickedUp;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            coll.GetComponent<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Shield);
            PlayExplodeSound();
            DestroyMe();
        }
    }

    private void PlayExplodeSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(pickupSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
    }

    private void DestroyMe()
    {
        // The event is raised before deactivation, so listeners still see the pickup active.
        SendEvent();

        gameObject.SetActive(false);
        // The string must match the method name ResetMe exactly; after a rename the pickup
        // silently stays hidden.
        if (isResetable) Invoke("ResetMe", resetTime);
    }

    private void ResetMe()
    {
        gameObject.SetActive(true);
    }

    private void SendEvent()
    {
        if (ShieldPickedUp != null)
        {
            ShieldPickedUp.Invoke();
        }
    }
}
