/*
 * Sends TakeDamage with the damage value to any Player-tagged collider that enters this trigger.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public float damage = 10;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            other.SendMessage("TakeDamage", damage);
        }
    }
}
