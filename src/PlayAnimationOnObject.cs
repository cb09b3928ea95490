/*
 * Plays an animation on a chosen Animator, by a clip's name or by a state name, and for the state
 * "Crack" moves the animated object under this one shortly after.
 */
using UnityEngine;

public class PlayAnimationOnObject : MonoBehaviour {

    public Animator targetObject;
    public AnimationClip targetAnimation;
    public string stateName = string.Empty;

    public PlayAnimationOnObject() {
    }

    public void PlayAnimation() {
        // A set clip wins over stateName; the clip's name is used as the state to play.
        if (targetAnimation != null) {
            targetObject.Play(targetAnimation.name);
        }
        else if (targetObject != null) {
            targetObject.Play(stateName);
            if( stateName == "Crack" ) {
                // Invoke looks the method up by name after 0.85 seconds, so renaming it breaks
                // this without a compile error.
                Invoke("SetParentForFlyingDragon", 0.85f);
            }
        }
    }

    private void SetParentForFlyingDragon() {
        if( targetObject != null ) {
            targetObject.transform.SetParent( this.transform );
        }
    }
}
