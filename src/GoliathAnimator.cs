/*
 * Drives the Goliath body's walk and fly animations: GoToDirection walks it left or right,
 * StopMove stands it still, StartFlyAnimation stops the walk and sets it flying.
 */
using UnityEngine;

public class GoliathAnimator : MonoBehaviour
{
    public Animator animator;

    private int _walkLeftHash = Animator.StringToHash("WalkLeft");
    private int _walkRightHash = Animator.StringToHash("WalkRight");
    private int _flyHash = Animator.StringToHash("Fly");

    public void GoToDirection(bool toLeft)
    {
        animator.SetBool(_walkLeftHash, toLeft);
        animator.SetBool(_walkRightHash, !toLeft);
    }

    public void StopMove()
    {
        animator.SetBool(_walkLeftHash, false);
        animator.SetBool(_walkRightHash, false);
    }

    public void StartFlyAnimation()
    {
        StopMove();
        animator.SetTrigger(_flyHash);
    }
}
