/*
 * Shows or hides the hint through its animator: an inactive object is just activated, an active
 * one gets the "in" trigger, and hiding only triggers "out" when active.
 */
using UnityEngine;

public class HintOnTopOfDragonsInMountain : MonoBehaviour
{
    public Animator hintAnimator;

    public void ShowHideHint(bool isToShow)
    {
        if (isToShow) {
            if (!hintAnimator.gameObject.activeSelf) {
                hintAnimator.gameObject.SetActive(true);
            } else {
                hintAnimator.SetTrigger("in");
            }
        } else {
            if (hintAnimator.gameObject.activeSelf) {
                hintAnimator.SetTrigger("out");
            }
        }
    }
}
