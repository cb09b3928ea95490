/*
 * Clears the player's active ability. When a Player-tagged collider enters, it sets that
 * Character's ability to None, plays the pickup sound and destroys itself.
 */
using UnityEngine;

public class DefaultPickUp : MonoBehaviour
{
    public AudioAttributeClass pickupSound;
    public MixerGroupAttributeClass audioGroupMixer;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            coll.GetComponent<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.None);
            PlayExplodeSound();
            Destroy(gameObject);
        }
    }

    private void PlayExplodeSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(pickupSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
    }
}
