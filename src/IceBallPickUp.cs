/*
 * Gives a Player-tagged Character the Iceball ability on contact, plays the pickup sound and
 * destroys the object, so it does not come back.
 */
using UnityEngine;

public class IceBallPickUp : MonoBehaviour
{
    public AudioAttributeClass pickupSound;
    public MixerGroupAttributeClass audioGroupMixer;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.Iceball);
            PlayExplodeSound();
            Destroy(gameObject);
        }
    }

    private void PlayExplodeSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(pickupSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
    }
}
