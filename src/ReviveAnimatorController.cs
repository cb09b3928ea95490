/*
 * Shows the revive animation object when the HUD is enabled with at least one heart.
 */
using UnityEngine;

public class ReviveAnimatorController : MonoBehaviour
{
    public GameObject animator;

    void OnEnable()
    {
        // Removing first prevents a double subscription.
        GameMenuBehavior.OnHUDIsEnabled -= MakeRevive;
        GameMenuBehavior.OnHUDIsEnabled += MakeRevive;
    }

    void OnDisable()
    {
        GameMenuBehavior.OnHUDIsEnabled -= MakeRevive;
    }

    void MakeRevive(int hearts)
    {
        if (hearts <= 0)
        {
            return;
        }

        animator.SetActive(true);
    }
}
