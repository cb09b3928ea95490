/*
 * Two-headed laser hazard. A coroutine repeatedly shows the left head and its laser for liveTime
 * seconds, hides the laser, and waits delayTime. The RotZ setter swings whichever head is active
 * and flips the swing direction at either limit. Each time the angle passes through zero it swaps
 * which head and laser are shown, and it drives both blend shapes in proportion to the angle. A
 * Player touching the trigger is sent TakeDamage 10.
 */
using UnityEngine;
using System.Collections;

public class Laser : MonoBehaviour
{

    private LineRenderer _laser;
    public Transform leftHead;
    public Transform rightHead;
    public GameObject leftLaser;
    public GameObject rightLaser;

    public BlendShapeParts leftHeadShape;
    public BlendShapeParts rightHeadShape;
    public float minRotationAngle = -45.0f;
    public float maxRotationAngle = 45.0f;
    public float rotationDamping = 5.0f;
    public float delayTime = 0.5f;
    public float liveTime = 1.0f;
	
    private float _rotZ;
    public float RotZ
    {
        get { return _rotZ; }
        set
        {
            if (_rotZ != value)
            {
                _rotZ = value;
                // The right head is limited to 0..max and the left to min..0. Example: with ±45
                // and the right head active, 60 becomes 45; with the left head active, 10 becomes
                // 0.
                _rotZ = rightHead.gameObject.activeSelf ? Mathf.Clamp(_rotZ, 0, maxRotationAngle) : Mathf.Clamp(_rotZ, minRotationAngle, 0);

                // Exact equality works because Clamp returns the limit value itself.
                if (_rotZ == minRotationAngle || _rotZ == maxRotationAngle)
                {
                    _rotateToRight *= -1;
                }
                else if (_rotZ == 0)
                {
                    // Each head is toggled and its laser is set to match the head's new state, so
                    // exactly one side stays in use.
                    rightHead.gameObject.SetActive(!rightHead.gameObject.activeSelf);
                    rightLaser.SetActive(rightHead.gameObject.activeSelf);

                    leftHead.gameObject.SetActive(!leftHead.gameObject.activeSelf);
                    leftLaser.SetActive(leftHead.gameObject.activeSelf);
                }

                if (rightHead.gameObject.activeSelf)
                {
                    rightHead.eulerAngles = Vector3.forward * _rotZ;
                    // The blend weight is |angle / limit|. Example: 22.5 / 45 gives 0.5, running
                    // from 0 at center to 1 at the limit.
                    rightHeadShape.headShape.value_00 = rightHeadShape.mouthShape.value_00 = Mathf.Abs(_rotZ / maxRotationAngle);
                }
                else
                {
                    leftHead.eulerAngles = Vector3.forward * _rotZ;
                    leftHeadShape.headShape.value_00 = leftHeadShape.mouthShape.value_00 = Mathf.Abs(_rotZ / minRotationAngle);
                }

            }
        }
    }

    private int _rotateToRight = -1;

    void Start()
    {
        StartCoroutine(LaserStart());
    }

    IEnumerator LaserStart()
    {
        while (true)
        {
            // Yielding the nested coroutine waits for LaserLive to finish before the delay starts.
            yield return StartCoroutine(LaserLive());
            yield return new WaitForSeconds(delayTime);
        }
    }

    IEnumerator LaserLive()
    {
        float currentLiveTime = 0f;
        leftHead.gameObject.SetActive(true);
        leftLaser.SetActive(true);
        while (currentLiveTime <= liveTime)
        {
            currentLiveTime += Time.deltaTime;

            yield return null;
        }
        leftLaser.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // SendMessageUpwards calls TakeDamage(10) on the collider's object and on each of its
            // parents.
            other.SendMessageUpwards("TakeDamage", 10);
        }
    }
}
