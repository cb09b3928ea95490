/*
 * Base of the enemies that carry loot (helicopter, tank) and of the traps that explosions can
 * break (tag StaticTrap). The dragon's bullets, shield and electro take its health, and so do
 * explosions nearby (they lower CurrentHealth). Each loss that leaves it alive calls OnDamaged
 * with the health left; the loss that takes it to zero calls OnDeath once: it stops its own
 * routines, stops being hit, plays its death animation and drops its loot where it is.
 */
using UnityEngine;

public class DropableObject : MonoBehaviour
{
    public float health = 10f;
    public Animator objectAnimator;
    public ObjectDropInfo dropInfo;

    private int _damageHash = Animator.StringToHash("Damage");
    private int _dieHash = Animator.StringToHash("Die");
    private bool _isDead = false;

    public float CurrentHealth
    {
        get { return health; }
        set
        {
            if (_isDead)
                return;

            health = value;

            if (health <= 0)
            {
                _isDead = true;
                OnDeath();
            }
            else
            {
                OnDamaged(health);
            }
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bullet"))
        {
            CurrentHealth -= other.GetComponent<BulletBall>().damage;
        }
        else if (other.CompareTag("Electro"))
        {
            CurrentHealth -= 10;
        }
        else if (other.CompareTag("Shield"))
        {
            if (other.GetComponent<ShieldAbility>())
            {
                CurrentHealth -= other.GetComponent<ShieldAbility>().damage;
            }
            if (other.GetComponent<ShieldSattelite>())
            {
                CurrentHealth -= other.GetComponent<ShieldSattelite>().damage;
            }
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Bullet"))
        {
            CurrentHealth -= other.gameObject.GetComponent<BulletBall>().damage;
        }
    }

    protected virtual void OnDamaged(float curHealth)
    {
        objectAnimator.SetTrigger(_damageHash);
    }

    protected virtual void OnDeath()
    {
        StopAllCoroutines();

        var colliders = GetComponents<Collider2D>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        objectAnimator.SetTrigger(_dieHash);

        if (dropInfo)
            dropInfo.DropObject(transform.position);
    }
}
