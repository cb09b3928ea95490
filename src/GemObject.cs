/*
 * Base gem. Any trigger contact adds one gem and hides the object.
 */
using UnityEngine;

public class GemObject : MonoBehaviour
{
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        Collectable.GemsCollected++;
        gameObject.SetActive(false);
    }
}
