/*
 * When a Player-tagged collider enters its trigger, broadcasts the exit point's position and the
 * next trajectory point through a static event. This script does not move anything itself.
 */
using UnityEngine;
using System;

public class NewTeleport : MonoBehaviour
{

    public Transform endPoint; //next telepot slot  
    public Transform nextTrajectoryPoint;

    public static event Action<Vector3, Transform> OnTeleportEntered;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
           if (OnTeleportEntered != null)
                OnTeleportEntered(endPoint.position, nextTrajectoryPoint);
        }
    }
}
