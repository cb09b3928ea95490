/*
 * Homing rocket. On each enable it looks up the Character, then for followTime seconds moves
 * toward a point one unit right of it at rocketSpeed units per second, keeping its right axis
 * pointed away from the target. When the time runs out it explodes. Colliding with the Player
 * explodes it early and costs one hit point.
 */
using UnityEngine;
using System.Collections;

public class RocketBehavior : MonoBehaviour
{
    public float rocketSpeed;
    public GameObject explodePrefab;
    public float followTime = 3f;
    Transform _target;

    void OnEnable()
    {
        // A Character must exist in the scene whenever the rocket is enabled.
        _target = FindObjectOfType<Character>().transform;
        StartCoroutine(StartFollow());
    }

    IEnumerator StartFollow()
    {
        float timer = 0;

        while (timer < followTime)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, _target.position + Vector3.right , rocketSpeed * Time.deltaTime);
            // The direction is negated, so transform.right points from the target toward the
            // rocket.
            Vector3 dir = - (_target.position - transform.position).normalized;
            transform.right = new Vector3(dir.x, dir.y, 0);
            yield return null;
        }

        Explode();
    }

    void Explode()
    {
        // Destroy takes effect at the end of the frame, so the explosion below still reads the
        // rocket's current position.
        Destroy(gameObject);
        Instantiate(explodePrefab, transform.position, Quaternion.identity);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Explode();
            collision.gameObject.GetComponent<Character>().ChangeHp(-1);
        }
    }
}
