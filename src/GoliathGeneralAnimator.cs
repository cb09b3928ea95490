/*
 * Maps boss reactions to Animator triggers; Out also deactivates this object one second after
 * setting its trigger.
 */
using UnityEngine;

public class GoliathGeneralAnimator : MonoBehaviour
{
    /// <summary>
    /// Every trigger name used here must exist as a parameter on this Animator's controller.
    /// </summary>
    public Animator animator;
    
    public void Angry()
    {
        animator.SetTrigger("Angry");
    }

    public void Scream()
    {
        animator.SetTrigger("Scream");
    }

    public void Out()
    {
        animator.SetTrigger("Out");
        Invoke("DisableMe", 1);
    }

    public void OutWhileBomberFly()
    {
        animator.SetTrigger("OutWhileBomber");
    }

    public void InAfterBomberFly()
    {
        animator.SetTrigger("InAfterBomber");
    }

    void DisableMe()
    {
        gameObject.SetActive(false);
    }
}
