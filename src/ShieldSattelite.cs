/*
 * Satellite that spins around its local Z axis with an endless DOTween rotation, started when
 * RotationSpeed is assigned. The tween pauses when the object is disabled and resumes when it is
 * enabled again.
 */
using UnityEngine;
using DG.Tweening;

public class ShieldSattelite : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;

    public float damage = 8f;

    private Tweener _rotation;

    public float RotationSpeed
    {
        set
        {
            rotationSpeed = value;

            StartRotation();
        }
    }

    private void StartRotation()
    {
       // SetSpeedBased makes rotationSpeed a rate in degrees per second. For example, 90 gives one
       // full turn every 4 seconds.
       _rotation =  transform.DORotate(
           new Vector3(0f, 0f, 360f), rotationSpeed, RotateMode.LocalAxisAdd
           ).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetSpeedBased(true);
    }

    private void OnDisable()
    {
        if(_rotation != null)
        _rotation.Pause();
    }

    private void OnEnable()
    {
        if (_rotation != null) 
            _rotation.Play();
    }
}
