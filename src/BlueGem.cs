/*
 * Blue gem. When a Player-tagged collider enters, it raises the static OnBlueGemPicked event with
 * itself, then lets GemObject count it and hide it.
 */
using UnityEngine;

public class BlueGem : GemObject
{
    public static event System.Action<GemObject> OnBlueGemPicked;

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (OnBlueGemPicked != null)
            {
                OnBlueGemPicked(this);
            }

            base.OnTriggerEnter2D(other);
        }
    }
}
