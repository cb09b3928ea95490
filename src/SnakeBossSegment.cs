/*
 * A snake boss segment whose removal only triggers the "out" animation.
 */
using DG.Tweening;
using UnityEngine;

public class SnakeBossSegment : MonoBehaviour
{
    public Animator animator;
    #region Unity stuff

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    #endregion

    #region Mine stuff

    public void DestroySegment()
    {
        animator.SetTrigger("out");
    }

    #endregion
}
