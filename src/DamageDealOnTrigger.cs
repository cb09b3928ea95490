/*
 * Takes one hit point from a Player-tagged object when it enters this trigger, and again on every
 * physics step it stays inside.
 */
using UnityEngine;

public class DamageDealOnTrigger : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            coll.gameObject.GetComponent<Character>().ChangeHp(-1);
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            coll.gameObject.GetComponent<Character>().ChangeHp(-1);
        }
    }
}
