/*
 * Broadcasts cameraSpeed and pickUpDuration through a static event each time a Player-tagged
 * collider enters the trigger. The pickup is neither hidden nor destroyed here.
 */
using System;
using UnityEngine;

public class CameraSpeedPickUp : MonoBehaviour {

    public static event Action<float, float> OnCameraSpeedChanged;

    public float cameraSpeed = 10f;

    public float pickUpDuration = 5f;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (OnCameraSpeedChanged != null)
            {
                OnCameraSpeedChanged(cameraSpeed, pickUpDuration);
            }
        }
    }
}
