/*
 * Runs scene transitions through one Animator: on start it fires "sceneStart" and raises
 * EnterAnimationFinished when the animator's state-exit behaviour reports completion, or at once
 * if there is none. The exit call can move the animator, fires "sceneFinish", then runs a callback
 * after the exit clip's length.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChestAndPortalTransition : MonoBehaviour {

    public Animator animator;
    public AnimationClip exitAnimation;

    public event Action EnterAnimationFinished;

    void Start() {
        // Kept hidden until a trigger fires; PlayAnimationByTrigger reactivates it first.
        animator.gameObject.SetActive(false);
        PlaySceneEnterAnimation();
    }

    void Update() {
    }

    void OnEnable() {
    }

    void OnDisable() {
    }

    void OnSceneEnterAnimationFinished() {
        if (EnterAnimationFinished != null) {
            EnterAnimationFinished();
        }
    }

    private void PlaySceneEnterAnimation() {
        this.PlayAnimationByTrigger("sceneStart");
        if (animator.GetBehaviour<AnimatorOnStateExitSendMessage>() != null) {
            this.animator.GetBehaviour<AnimatorOnStateExitSendMessage>().StateFinished += this.OnSceneEnterAnimationFinished;
        }
        else {
            // With no exit behaviour there is no end signal, so listeners are told immediately.
            this.OnSceneEnterAnimationFinished();
        }
    }

    public void PlaySceneExiteAnimation( Transform newPoint = null, Action callBack = null) {

        if (newPoint != null) {
            var destination = newPoint.position;
            // Only x and y follow the point; the animator keeps its own z.
            animator.transform.position = new Vector3(destination.x, destination.y, animator.transform.position.z);
        }

        this.PlayAnimationByTrigger("sceneFinish");
        StartCoroutine(WaitUntilExitAnimationFinished(callBack));
    }

    private void PlayAnimationByTrigger(string trigger) {
        this.animator.gameObject.SetActive( true );
        this.animator.SetTrigger(trigger);
    }

    private IEnumerator WaitUntilExitAnimationFinished( Action callBack ) {
        // Waits the clip's length in scaled time instead of watching the animator's state.
        yield return new WaitForSeconds( exitAnimation.length );
        if (callBack != null) {
            callBack();
        }
    }

}
