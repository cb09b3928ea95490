/*
 * Broadcasts a new camera speed and change duration through a static event when a Player-tagged
 * collider enters this trigger; with no listeners, nothing happens.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CameraSpeedTrigger : MonoBehaviour
{
    public float cameraSpeed = 10.0f;
    public float speedChnageDuration = 1.0f;

    public static event Action<float, float> OnCameraSpeedChanged;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && (OnCameraSpeedChanged != null))
            OnCameraSpeedChanged(cameraSpeed, speedChnageDuration);
    }
}
