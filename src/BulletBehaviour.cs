/*
 * Base projectile that is removed seven seconds after each enable, or at once on any physical
 * collision. On trigger contact it costs a Player one hit point, or simply disappears against
 * shields, bullets and electro objects.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    public virtual void OnEnable()
    {
        Destroy(gameObject, 7f);
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        Destroy(gameObject);
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            other.gameObject.GetComponent<Character>().ChangeHp(-1);
            Destroy(gameObject);
        }
        else if(other.CompareTag("Shield") || other.CompareTag("Bullet") || other.CompareTag("Electro"))
        {
            Destroy(gameObject);
        }
    }
}
