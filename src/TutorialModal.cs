/*
 * A tutorial hint modal in a level. While it is shown it shakes every shakeCoolDown seconds to
 * remind the player. ModalDone (a second call does nothing) stops the shaking, plays the
 * completed animation, raises Successed, then plays the modal out, raises Closed and hides the
 * modal.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialModal : MonoBehaviour
{
    public event Action Closed;
    public event Action Successed;

    [SerializeField]
    private Animator _animator;

    public float shakeCoolDown = 5f;

    protected bool isShakeRemainder;

    private bool _modalDone;

    protected virtual void OnEnable()
    {
        _modalDone = false;
        isShakeRemainder = true;
        StartCoroutine(ShakeReminder());
    }

    public virtual void ModalDone()
    {
        if (_modalDone)
        {
            return;
        }
        _modalDone = true;
        isShakeRemainder = false;

        StartCoroutine(WaitAnimation());
    }

    private IEnumerator WaitAnimation()
    {
        if (_animator != null)
        {
            _animator.Play("tutor_MissionComplited");
        }
        yield return new WaitForSeconds(0.7f);

        if (Successed != null)
        {
            Successed();
        }

        if (_animator != null)
        {
            _animator.Play("modal_out");
        }
        yield return new WaitForSeconds(0.33f);

        if (Closed != null)
        {
            Closed();
        }
        gameObject.SetActive(false);
    }

    protected virtual IEnumerator ShakeReminder()
    {
        while (isShakeRemainder)
        {
            yield return new WaitForSeconds(shakeCoolDown);

            if (isShakeRemainder)
            {
                MakeShake();
            }
        }
    }

    protected void MakeShake()
    {
        if (_animator != null)
        {
            _animator.Play("tutor_shake");
        }
    }
}
