/*
 * Mine that detonates when a Shield trigger touches it or a Player or Bullet collides with it.
 * Detonation spawns the explosion prefab, deactivates the mine, plays a sound, and affects every
 * collider within explosionRadius. Tags are checked first, then components: enemies take
 * explosionDamage through ChangeHealth, the player loses one hit point, and static traps lose
 * explosionDamage health. Boxes and spike woods inside maxDistanceToCenter are destroyed, those
 * farther out are pushed away, and nearby mines detonate in turn.
 */
using UnityEngine;

public class MineBehavior : MonoBehaviour
{

    public int explosionDamage;
    public float explosionRadius;
    public float explosionPower;
    public float maxDistanceToCenter;

    public GameObject explodePrefab;

    public AudioAttributeClass explodeSound;
    public MixerGroupAttributeClass mixerGroup;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Shield"))
        {
            CheckColliders();
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Bullet"))
        {
            CheckColliders();
        }
    }

    public void CheckColliders()
    {
        Instantiate(explodePrefab, transform.position, Quaternion.identity);
        // Deactivating first removes this mine's collider from physics, so the overlap query below
        // cannot find it. A chained neighbour therefore cannot detonate it a second time.
        gameObject.SetActive(false);

        PlayExplodeSound();

        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, explosionRadius);

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].CompareTag("Enemy"))
            {
                // Each tag branch calls GetComponent without a check, so objects tagged Enemy,
                // Player or StaticTrap must carry the matching component.
                colliders[i].GetComponent<MonkeyBehaviour>().ChangeHealth(explosionDamage);
            }
            else if (colliders[i].CompareTag("Player"))
            {
                colliders[i].GetComponent<Character>().ChangeHp(-1);
            }
            else if (colliders[i].CompareTag("StaticTrap"))
            {
                colliders[i].GetComponent<DropableObject>().CurrentHealth -= explosionDamage;
            }
            else if (colliders[i].GetComponent<Box>())
            {
                // Example: with maxDistanceToCenter 2 and explosionRadius 5, a box 1.5 units away
                // is destroyed, while one 3 units away receives an impulse of explosionPower
                // pointing away from the mine.
                if (Vector2.Distance(colliders[i].transform.position, transform.position) < maxDistanceToCenter)
                {
                    colliders[i].GetComponent<Box>().DestroyMe();
                }
                else
                {
                    if (colliders[i].GetComponent<Rigidbody2D>() != null)
                    {
                        colliders[i].GetComponent<Rigidbody2D>().AddForce((colliders[i].transform.position - transform.position).normalized * explosionPower, ForceMode2D.Impulse);
                    }
                }
            }           
            else if (colliders[i].GetComponent<SpikeWood>())
            {
                if (Vector2.Distance(colliders[i].transform.position, transform.position) < maxDistanceToCenter)
                {
                    colliders[i].GetComponent<SpikeWood>().DestroyMe();
                }
                else
                {
                    if (colliders[i].GetComponent<Rigidbody2D>() != null)
                    {
                        colliders[i].GetComponent<Rigidbody2D>().AddForce((colliders[i].transform.position - transform.position).normalized * explosionPower, ForceMode2D.Impulse);
                    }
                }
            }
            else if (colliders[i].GetComponent<MineBehavior>())
            {
                // Recursion stops because each detonated mine deactivates itself before running
                // its own query.
                colliders[i].GetComponent<MineBehavior>().CheckColliders();
            }
        }
    }

    void OnDrawGizmos()
    {
        // In the scene view, the blast radius is drawn in the current gizmo color and the destroy
        // radius in red.
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, maxDistanceToCenter);
    }

    void PlayExplodeSound()
    {
        TTPlayClipAtPoint.playClipAtPoint(explodeSound.clip, transform.position, mixerGroup.mixerGroup);
    }
}
