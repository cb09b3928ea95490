/*
 * Green gem. When a Player-tagged collider enters, it raises the static OnGreenGemPicked event
 * with itself, then lets GemObject count it and hide it.
 */
using UnityEngine;

public class GreenGem : GemObject
{
    public static event System.Action<GemObject> OnGreenGemPicked;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (OnGreenGemPicked != null)
            {
                OnGreenGemPicked(this);
            }

            base.OnTriggerEnter2D(other);
        }
    }
}
