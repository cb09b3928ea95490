/*
 * Destroys a box that hits a shield, electro or bullet collider, spawning an explosion animation
 * and sound and notifying the combo base class. A box-destroy wall removes the box silently.
 */
using UnityEngine;

public class Box : ComboBonusElement
{

    public GameObject boxExplode;
    public AudioAttributeClass explodeSound;
    public MixerGroupAttributeClass audioGroupMixer;

    void OnCollisionEnter2D(Collision2D coll)
    {
        OnCollision(coll.collider);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        OnCollision(coll);
    }

    /// <summary>
    /// Collision and trigger contacts both route here, so the box reacts the same way to solid and
    /// trigger colliders.
    /// </summary>
    void OnCollision(Collider2D coll)
    {
        if (coll.CompareTag("Shield") || coll.CompareTag("Electro") || coll.CompareTag("Bullet"))
        {
            DestroyMe();
        }
        else if (coll.CompareTag("WallForBoxDestroy"))
        {
            Destroy(gameObject);
        }
    }

    public virtual void DestroyMe()
    {
        var explode = Instantiate(boxExplode, transform.position, Quaternion.identity);
        // The explosion object lives exactly as long as its animation clip.
        Destroy(explode, explode.GetComponent<Animation>().clip.length);
        OnDestroyMonkey();

        PlayExplodeSound();

        Destroy(gameObject);
    }

    void PlayExplodeSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(explodeSound.clip, transform.position, audioGroupMixer.mixerGroup);
    }
}
