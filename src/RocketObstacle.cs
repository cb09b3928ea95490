/*
 * Hides the rocket body until the trigger fires, then shows it and tweens it to the target at a
 * constant speed. The object is deactivated when the tween completes or after lifeTime seconds,
 * whichever comes first.
 */
using DG.Tweening;
using UnityEngine;

public class RocketObstacle : MonoBehaviour
{
    public TriggerObject triggerObject;

    public GameObject body;
    public Transform target;
    public float speed;
    public float lifeTime;

    void OnEnable()
    {
        triggerObject.OnTriggered += TriggerObject_OnTriggered;
        body.SetActive(false);
    }

    void OnDisable()
    {
        triggerObject.OnTriggered -= TriggerObject_OnTriggered;
    }

    void TriggerObject_OnTriggered()
    {
        body.SetActive(true);
        Move();

        Invoke("Finish", lifeTime);
    }

    void Move()
    {
        body.transform.DOMove(target.position, speed).SetSpeedBased().OnComplete(Finish).SetEase(Ease.Linear);
    }

    void Finish()
    {
        gameObject.SetActive(false);
    }
}
