/*
 * Moves a dragon transform while keeping its z: either by tween to a given point, or at once to a
 * spot below the main camera's view.
 */
using DG.Tweening;
using UnityEngine;

public class FlyingAdsDragonFeatureLevel : MonoBehaviour
{
    public Transform dragon;
    public float moveSpeed = 30.0f;

    public void MoveToPoint(Transform target, TweenCallback onComplete)
    {
        Vector3 targetPosition = target.position;
        targetPosition = new Vector3(targetPosition.x, targetPosition.y, dragon.position.z);

        // SetSpeedBased makes moveSpeed a rate in units per second, so a 60-unit trip at 30 takes
        // two seconds.
        dragon.DOMove(targetPosition, moveSpeed).SetEase(Ease.InOutExpo).SetSpeedBased(true).OnComplete(onComplete);
    }

    public void SetDragonUnderScreen()
    {
        // Viewport (0.1,-0.5) is a tenth of the width from the left and half a screen height below
        // the bottom edge.
        Vector3 positionUnderScreen = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, -0.5f));
        positionUnderScreen = new Vector3(positionUnderScreen.x, positionUnderScreen.y, dragon.position.z);

        dragon.position = positionUnderScreen;
    }
}
