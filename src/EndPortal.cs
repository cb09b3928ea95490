/*
 * Raises a static event when an object tagged Player enters this trigger collider; nothing is
 * raised when no listener is subscribed.
 */
using UnityEngine;

public class EndPortal : MonoBehaviour
{
    public static event System.Action OnEndPortalEnetered;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            if(OnEndPortalEnetered != null)
            {
                OnEndPortalEnetered();
            }
        }
    }
}
