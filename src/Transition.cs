/*
 * Wraps an Animator with "In" and "Out" triggers. Start fires In, and OutAnimation fires Out. The
 * public TransitionInFinished and TransitionOutFinished methods rebroadcast completion to
 * listeners through static events.
 */
using UnityEngine;

public class Transition : MonoBehaviour
{
    public static event System.Action OnTransitionInFinshed;
    public static event System.Action OnTransitionOutFinshed;

    public AnimationClip outAnimation;

    private Animator _animator;
    private int _out = Animator.StringToHash("Out");
    private int _in = Animator.StringToHash("In");
    private Vector3 _defaultScale;

    private void Awake() {
        _animator = GetComponent<Animator>();
        _defaultScale = transform.localScale;
    }

    public void OutAnimation() {
        // Unscaled time lets the out transition play even while Time.timeScale is 0.
        _animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        _animator.SetTrigger(_out);
    }

    public void InAnimation() {
        _animator.SetTrigger(_in);
    }

    private void Start() {
        InAnimation();
        // The overlay is scaled up by 1.3 whenever this check reports a camera aspect other than
        // 16:9.
        if (CameraSizeChanger.IsAspectDifferentThen16On9(Camera.main)) {
            transform.localScale = _defaultScale * 1.3f;
        }
    }

    public void TransitionInFinished() {
        if(OnTransitionInFinshed != null) { OnTransitionInFinshed(); }
    }

    public void TransitionOutFinished() {
        if(OnTransitionOutFinshed != null) { OnTransitionOutFinshed(); }
    }
}
