/*
 * When hit by a collider tagged Shield, Bullet or Electro, through a collision or a trigger,
 * destroys the spike and leaves an explosion object.
 */
using UnityEngine;

 

public class SpikeWood : MonoBehaviour
{
    public GameObject spikeExplode;

    void OnCollisionEnter2D(Collision2D coll)
    {
        OnCollision(coll.collider);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        OnCollision(coll);
    }

    void OnCollision(Collider2D coll)
    {
        if (coll.CompareTag("Shield") || coll.CompareTag("Bullet") || coll.CompareTag("Electro"))
        {
            DestroyMe();
        }
    }

    public void DestroyMe()
    {
        var spike = Instantiate(spikeExplode, transform.position, Quaternion.identity);
        // The explosion object lasts as long as its Animation clip.
        Destroy(spike, spike.GetComponent<Animation>().clip.length);
        Destroy(gameObject);
    }
}
