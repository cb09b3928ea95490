/*
 * Base for mission reminder modals. Enabling plays the modal sound and sets the character's top
 * viewport border to 0.78, saving the old value, which is restored when the modal closes or its
 * success wait ends. ModalDone runs once: it plays the congratulation sound and the completion
 * animation, then raises Successed after 0.7 seconds. Subclasses decide whether the mission is
 * done, how to succeed instantly and, optionally, how to check completion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class MissionReminderModal : MonoBehaviour
{
    public event Action Successed;

    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private MissionReminderController.ModalType _modalType;

    #region SoundVariables

    public AudioAttributeClass modalSound;
    public AudioAttributeClass gratzSound;
    public MixerGroupAttributeClass soundMixerGroup;

    #endregion

    float _newCharTopBorder = 0.78f;
    private float _prevCharTopBorder;

    #region privateMethods

    private void PlaySound(AudioAttributeClass sound)
    {
		TTPlayClipAtPoint.playClipAtPoint(sound.clip, transform.position, soundMixerGroup.mixerGroup, true, true);
    }

    private bool _modalDone;

    #endregion

    public abstract bool GetIsMissionForModalDoneForThisLevel { get; }

    protected virtual void OnEnable()
    {
        PlaySound(modalSound);

        _prevCharTopBorder = Character.Instance.yHardViewPortTop;
        Character.Instance.yHardViewPortTop = _newCharTopBorder;
    }

    protected virtual void ModalDone()
    {
        // Guards against repeated calls, for example a counter passing its total again.
        if (_modalDone)
        {
            return;
        }
        _modalDone = true;

        // Without an animator the modal is only marked done; no sound plays and Successed is not
        // raised.
        if (_animator != null)
        {
            PlaySound(gratzSound);
            _animator.Play("tutor_MissionComplited");
            StartCoroutine(WaitAnimation());
        }

    }

    private System.Collections.IEnumerator WaitAnimation()
    {
        yield return new WaitForSeconds(0.7f);
        
        if (Successed != null)
		{
            Successed();
		}

        AfterModalClosed();
    }

    public MissionReminderController.ModalType GetModalType()
    {
        return _modalType;
    }

    /// <summary>
    /// Restores the viewport border at once rather than after the out animation.
    /// </summary>
    public void InstantlyCloseModal()
    {
        _animator.Play("modal_out");
        AfterModalClosed();
    }

    private void AfterModalClosed()
    {
        Character.Instance.yHardViewPortTop = _prevCharTopBorder;
    }

    public abstract void InstantlySuccessModal();

    public virtual void CheckIfMissionCompleted()
    { }
}
