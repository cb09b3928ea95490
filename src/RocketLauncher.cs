/*
 * Once the trigger fires, spawns the rocket prefab at the spawn point with the prefab's own
 * rotation, then spawns again every interval while this behaviour runs. Each further trigger event
 * starts another loop alongside the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocketLauncher : MonoBehaviour
{
    public TriggerObject triggerObject;

    public Transform spawnPosition;
    public GameObject rocketPrefab;
    public float rocketIntervalTime = 3;

    void OnEnable()
    {
        triggerObject.OnTriggered += OnTriggered;
    }

    void OnDisable()
    {
        triggerObject.OnTriggered -= OnTriggered;
    }

    void OnTriggered()
    {
        StartCoroutine(LaunchRockets());
    }

    IEnumerator LaunchRockets()
    {
        while(true)
        {
            Instantiate(rocketPrefab, spawnPosition.position, rocketPrefab.transform.rotation);
            yield return new WaitForSeconds(rocketIntervalTime);
       }
    }
}
