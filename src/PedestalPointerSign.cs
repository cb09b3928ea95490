/*
 * Slides the sign 50 units upward over moveDuration and then deactivates it. This happens when the
 * level-end trigger event fires or when the parameterless MoveOut is called.
 */
using DG.Tweening;
using UnityEngine;

public class PedestalPointerSign : MonoBehaviour
{
    public float moveDuration = .7f;

    void OnEnable()
    {
        LevelEndTriggerAnimation.OnLevelEndEntered -= MoveOut;
        LevelEndTriggerAnimation.OnLevelEndEntered += MoveOut;
    }

    void OnDisable()
    {
        LevelEndTriggerAnimation.OnLevelEndEntered -= MoveOut;
    }

    void MoveOut(Vector3 charPos)
    {
        var moveEndPos = new Vector3(transform.position.x, transform.position.y + 50, transform.position.z);
        transform.DOMove(moveEndPos, moveDuration).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void MoveOut()
    {
        // The character position is ignored, so a default vector is enough.
        MoveOut(default(Vector3));
    }
}
