/*
 * Sends the set phase to the boss when the main camera enters this trigger.
 */
using UnityEngine;

public class IronBossChangeState : MonoBehaviour
{
    public int state = 1;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("MainCamera"))
        {
            // Expects an active IronBossScript in the scene.
            FindObjectOfType<IronBossScript>().ChangeState(state);
        }
    }
}
