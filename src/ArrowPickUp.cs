/*
 * Arrow pickup. When a Player-tagged collider that has a Character enters, it sets Collectable's
 * shared arrow flag, plays an optional sound and destroys itself.
 */
using UnityEngine;

public class ArrowPickUp : MonoBehaviour {

     public AudioAttributeClass pickupSound;
     public MixerGroupAttributeClass audioGroupMixer;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            if(collider.GetComponent<Character>()==null)return;
            // The setter raises ArrowCollectedEvent only when the flag was false before.
            Collectable.ArrowColleceted = true;
            PlayCollectedFX();
            Destroy(gameObject);
        }
    }

    private void PlayCollectedFX()
    {
        if (pickupSound != null)
        {
            TTPlayClipAtPoint.playClipAtPoint(pickupSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
        }
    }
}
