/*
 * Heals the player by one HP on contact when the Character is below its maximum, then plays an
 * optional sound and destroys itself. At full health it stays in place and raises the static
 * CantAddMoreHp event instead, so it can still be taken later.
 */
using UnityEngine;

public class LifePlus : MonoBehaviour
{
    private int _hpToAdd = 1;
    public AudioAttributeClass pickupSound;
    public MixerGroupAttributeClass audioGroupMixer;

    public static event System.Action CantAddMoreHp;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            if (collider.GetComponent<Character>() == null) return;
            // For example, with currentHp 3 and a maximum of 3, the else branch runs and
            // CantAddMoreHp fires on every entry.
            if (collider.GetComponent<Character>().currentHp < collider.GetComponent<Character>().GetMaxHP())
            {
                collider.GetComponent<Character>().ChangeHp(_hpToAdd);
                PlayCollectedFX();
                Destroy(gameObject);
            }
            else
            {
                OnFullHp();
            }

        }
    }

    private void PlayCollectedFX()
    {
        if (pickupSound != null)
        {
            TTPlayClipAtPoint.playClipAtPoint(pickupSound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
        }
    }

    private void OnFullHp()
    {
        if (CantAddMoreHp != null)
            CantAddMoreHp.Invoke();
    }

}
