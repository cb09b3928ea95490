/*
 * Plays the "in" or "out" animator trigger for an ability upgrade icon.
 */
using UnityEngine;

public class IconForAbilitiesUpgrade : MonoBehaviour
{
    public Animator animator;

    public void PlayInAnimation()
    {
        animator.SetTrigger("in");
    }

    public void PlayOutAnimation()
    {
        animator.SetTrigger("out");
    }
}
