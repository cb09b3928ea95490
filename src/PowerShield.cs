/*
 * Destroys the object of any collider that enters this object's trigger.
 */
using UnityEngine;

public class PowerShield : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        Destroy(collider.gameObject);
    }
}
