/*
 * Places this object once, in Awake. If target is set, it moves there. Otherwise it moves to the
 * average position of targets_Optional_: (0,0) and (4,2) give (2,1). With neither set, it stays
 * where it is.
 */
using UnityEngine;

public class FeatureLevelBoosterTutorialBlackHole : MonoBehaviour
{
    public Transform target;
    public Transform[] targets_Optional_;

    private void Awake()
    {
        if (target)
        {
            // The Vector2 conversion drops z, so the object ends up at z 0.
            Vector2 newPosition = target.position;

            transform.position = newPosition;

            return;
        }

        if (targets_Optional_ == null || targets_Optional_.Length <= 0)
            return;

        Vector2 sumOfTargets = new Vector2();

        for (int i = 0; i < targets_Optional_.Length; i++)
            sumOfTargets += (Vector2)targets_Optional_[i].position;

        sumOfTargets /= targets_Optional_.Length;

        transform.position = sumOfTargets;
    }
}
