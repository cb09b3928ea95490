/*
 * When its animator state exits, destroys the animator's parent object, or the animator's own
 * object if destroyParent is off.
 */
using UnityEngine;

public class DestroyAnimator : StateMachineBehaviour
{
    public bool destroyParent = true;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(destroyParent)
            Destroy(animator.transform.parent.gameObject);
        else
        {
            Destroy(animator.transform.gameObject);
        }
    }
}
