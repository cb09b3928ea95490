/*
 * Animator state behaviour that turns the exit of three named finger animation states into static
 * events, so scripts can follow the hand animation without holding its Animator.
 */
using UnityEngine;

public class TutorialFingerStates: StateMachineBehaviour {
    public static event System.Action PressEnd;
    public static event System.Action SwipeEnd;
    public static event System.Action SwipeStart;

    /// <summary>
    /// Each check is separate, but a state has one name, so at most one event fires per exit;
    /// events without subscribers are skipped.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.IsName("Press")) {
            if (PressEnd != null)
                PressEnd();
        }

        if (stateInfo.IsName("UnpressAfterSwipe")) {
            if (SwipeEnd != null)
                SwipeEnd();
        }

        if (stateInfo.IsName("PressBeforeSwipe")) {
            if (SwipeStart != null)
                SwipeStart();
        }
    }
}
