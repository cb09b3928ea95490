/*
 * Runs a cut scene. StartCutScene hides its start trigger, starts the animator, stops the camera
 * and moves the character to playerPosition. When the animator's state-exit behaviour reports,
 * listeners are told and the character resumes. StopCutScene plays the out animation and restores
 * the saved camera speed, so it relies on StartCutScene having run first to find the camera.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class FeatureLevelCutScene : MonoBehaviour
{
    public TriggerObject startCutSceneTrigger;
    public TriggerObject afterBarikadaDestroyedTrigger;

    public Animator animator;
    private AnimatorOnStateExitSendMessage _animationFinishedMessageSender;

    public Transform playerPosition;

    public static event Action CutSceneFinished;
    public UnityEvent CutSceneDinishedUnityEvent;

    private LevelCamera _cam;
    private float _camPrevSpeed;

    public void StartCutScene()
    {
        startCutSceneTrigger.gameObject.SetActive(false);

        animator.SetTrigger("start");
        if (animator.GetBehaviours<AnimatorOnStateExitSendMessage>() != null)
        {
            AnimatorOnStateExitSendMessage[] allMessageSenders = animator.GetBehaviours<AnimatorOnStateExitSendMessage>();
            // Only the first sender on the animator is used; its StateFinished marks the end of
            // the cut scene.
            _animationFinishedMessageSender = allMessageSenders[0];
        }

        _animationFinishedMessageSender.StateFinished += SendOnFinishedEvent;

        _cam = FindObjectOfType<LevelCamera>();
        // The speed is saved before it is zeroed, so StopCutScene can restore it.
        _camPrevSpeed = _cam.GetTrueCameraSpeed();
        _cam.CurrentCameraSpeed = 0.0f;

        SetPlayerPosition();
    }

    private void OnDisable()
    {
        // Unsubscribes only when a sender was stored, which happens only once StartCutScene has
        // run.
        if (_animationFinishedMessageSender)
        {
            _animationFinishedMessageSender.StateFinished -= SendOnFinishedEvent;
        }
    }

    private void SendOnFinishedEvent()
    {
        if (CutSceneFinished != null)
        {
            CutSceneFinished();
        }

        if (CutSceneDinishedUnityEvent != null)
        {
            CutSceneDinishedUnityEvent.Invoke();
        }

        // Resumes the character that SetPlayerPosition stopped.
        Character.ProceedMove();
    }

    public void StopCutScene()
    {
        afterBarikadaDestroyedTrigger.gameObject.SetActive(false);

        animator.SetTrigger("out");

        _cam.CurrentCameraSpeed = _camPrevSpeed;
    }

    private void SetPlayerPosition()
    {
        Character.StopMove();

        Vector3 newPosition = Character.Instance.transform.position;
        // Keeps the character's own z and takes only x and y from playerPosition; the move runs
        // over 1.5 seconds.
        newPosition = new Vector3(playerPosition.position.x, playerPosition.position.y, newPosition.z);
        Character.Instance.transform.DOMove(newPosition, 1.5f).SetEase(Ease.InOutExpo);
    }
}
