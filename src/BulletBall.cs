/*
 * Base of the shooting abilities' bullets (fireball, iceball). A bullet lives lifeTime seconds; it
 * bursts on a monkey, dealing its damage, and on the obstacles that break on bullets (those, and
 * the tower monkeys, take the "Bullet" tag's hit themselves). Each kind shows its own burst.
 */
using UnityEngine;

public abstract class BulletBall : MonoBehaviour
{
    public float damage = 1f;
    public float lifeTime = 3f;

    public virtual void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    public abstract void Explode();

    void OnTriggerEnter2D(Collider2D other)
    {
        MonkeyBehaviour monkey = other.GetComponent<MonkeyBehaviour>();
        if (monkey)
        {
            monkey.ChangeHealth(damage);
        }

        if (monkey || other.GetComponent<MonkeyThatSitsOnTower>() || other.GetComponent<Box>() ||
            other.GetComponent<SpikeWood>() || other.GetComponent<BulletBehaviour>())
        {
            Burst();
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        Burst();
    }

    private void Burst()
    {
        Explode();
        Destroy(gameObject);
    }
}
