/*
 * Gives a Player-tagged Character the FireBall ability on contact, plays the pickup sound and
 * hides the object. When isResetable is set, it reactivates the object after resetTime seconds.
 */
using UnityEngine;

public class FireballPickUp : MonoBehaviour {

    public AudioAttributeClass pickupSound;
    public MixerGroupAttributeClass audioGroupMixer;

    public bool isResetable = true;

    public float resetTime = 2.5f;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Character>().ChangeActiveAbility(AbilityManager.ActiveAbilities.FireBall);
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
        gameObject.SetActive(false);

        if (isResetable)
            Invoke("ResetMe", resetTime);
    }

    private void ResetMe()
    {
        gameObject.SetActive(true);
    }
}
