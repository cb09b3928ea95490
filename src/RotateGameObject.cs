/*
 * The level-end reward over the pedestal: it spins, and boomDelay seconds after the dragon lands
 * on the pedestal it bursts, raising OnRotateObjectBoom with the resource it holds, how much, and
 * where it was, then hides.
 */
using System;
using UnityEngine;

public class RotateGameObject : MonoBehaviour
{
    public ResourceToAdd resource;
    public int resourceQuantity = 100;
    public Vector3 rotationSpeed = new Vector3(0f, 180f, 0f);
    public float boomDelay = 1f;

    public static event Action<ResourceToAdd, int, Vector3> OnRotateObjectBoom;

    private void OnEnable()
    {
        LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered += OnLevelEndHappyAnimationTriggered;
    }

    private void OnDisable()
    {
        LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered -= OnLevelEndHappyAnimationTriggered;
    }

    private void Update()
    {
        transform.Rotate(rotationSpeed * Time.deltaTime);
    }

    private void OnLevelEndHappyAnimationTriggered()
    {
        Invoke("Boom", boomDelay);
    }

    private void Boom()
    {
        if (OnRotateObjectBoom != null)
        {
            OnRotateObjectBoom(resource, resourceQuantity, transform.position);
        }
        gameObject.SetActive(false);
    }
}
