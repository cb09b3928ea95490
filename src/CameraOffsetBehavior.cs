/*
 * On every character position event, moves this transform's local Y toward +cameraOffset when the
 * character is in the upper half of the main camera's viewport, and toward -cameraOffset
 * otherwise. ResetPosition tweens it back to the local origin over 0.7 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class CameraOffsetBehavior : MonoBehaviour {

    private float _offsetY;
    [Range(0,10)]
    public float cameraOffset = 5f;
    public float cameraSpeedDamping = 10f;

    void OnEnable()
    {
        Character.OnCharacterPosChanged += OnCharacterPosChanged;
    }

    void OnDisable()
    {
        Character.OnCharacterPosChanged -= OnCharacterPosChanged;
    }

    void OnCharacterPosChanged(Vector2 position)
    {
        // Example: with offset 5, damping 10 and deltaTime 0.02, each event moves y at most 0.2
        // toward 5 or -5. The movement happens only when an event fires, not on every frame.
        _offsetY = Mathf.MoveTowards(transform.localPosition.y, Camera.main.WorldToViewportPoint(new Vector3(position.x, position.y, 0)).y > 0.5f ? cameraOffset : -cameraOffset, cameraSpeedDamping * Time.deltaTime);
        transform.localPosition = new Vector3(0, _offsetY, 0);
    }

    public void ResetPosition()
    {
        DOTween.To(() => transform.localPosition, x => transform.localPosition = x, new Vector3(0, 0, 0), 0.7f);
    }
}
