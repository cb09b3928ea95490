/*
 * Red gem. When a Player-tagged collider enters, it raises the static OnRedGemPicked event with
 * itself, then lets GemObject count it and hide it.
 */
using UnityEngine;

public class RedGem : GemObject
{
    public static event System.Action<GemObject> OnRedGemPicked;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (OnRedGemPicked != null)
            {
                OnRedGemPicked(this);
            }

            base.OnTriggerEnter2D(other);
        }
    }
}
