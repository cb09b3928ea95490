/*
 * Takes one hit point from any Player-tagged object that collides with this one.
 */
using UnityEngine;

public class DamageDealOnCollision : MonoBehaviour
{

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.CompareTag("Player"))
        {
            coll.gameObject.GetComponent<Character>().ChangeHp(-1);
        }
    }
}
