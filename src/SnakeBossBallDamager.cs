/*
 * Switches the BoxCollider2D so the inherited trigger fires only while it is enabled.
 */
using UnityEngine;

public class SnakeBossBallDamager : TriggerObject
{
    public void EnableScript(bool isEnabled)
    {
        GetComponent<BoxCollider2D>().enabled = isEnabled;
    }
}
