/*
 * Spike projectile that keeps BulletBehaviour's lifetime, collision and trigger rules and adds
 * steady movement along its local up axis.
 */
using UnityEngine;

public class SpikeBehavior : BulletBehaviour
{
    Rigidbody2D _body;
    public float spikeSpeed = 10f;


    void Start()
    {
        _body = GetComponent<Rigidbody2D>();        
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        base.OnCollisionEnter2D(other);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
    }

    void Update()
    {
        // Moves through the Rigidbody2D by spikeSpeed × deltaTime per frame. Example: 10 × 0.02
        // gives 0.2 units.
        _body.MovePosition(transform.position + transform.up * spikeSpeed * Time.deltaTime);
    }
}
