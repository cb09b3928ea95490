/*
 * Makes a bullet break a Box on the decor obstacle layer and skip its base collision and trigger
 * handling for that hit; every other contact goes to BulletBehaviour.
 */
using UnityEngine;

public class GoliathPlaneBulletScript : BulletBehaviour
{
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (CheckIfBoxOnWay(other.gameObject)) return;
        base.OnCollisionEnter2D(other);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (CheckIfBoxOnWay(other.gameObject)) return;
        base.OnTriggerEnter2D(other);
    }

    bool CheckIfBoxOnWay(GameObject other)
    {
        if (other.layer == GameLayers.DecorObstacleLayer && other.GetComponent<Box>())
        {
            other.GetComponent<Box>().DestroyMe();
            return true;
        }

        return false;
    }
}
