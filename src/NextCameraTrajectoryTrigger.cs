/*
 * When the player enters, cuts the LevelCamera's point list at connectiOnPoint and appends
 * traectory. For points A, B, C, D with connection point C, the new list is A, B followed by
 * traectory. If connectiOnPoint is not in the list, all points are kept and traectory is added
 * after them.
 */
using System.Collections.Generic;
using UnityEngine;

public class NextCameraTrajectoryTrigger : MonoBehaviour
{
    public GameObject connectiOnPoint;
    public GameObject[] traectory = new GameObject[4];

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            LevelCamera cam = FindObjectOfType<LevelCamera>();
            List<Transform> currentFullTrajectory = new List<Transform>();
            for (int i = 0; i < cam.points.Length; i++)
            {
                // The connection point itself is dropped; the path continues with the first entry
                // of traectory.
                if (cam.points[i] == connectiOnPoint.transform)
                {
                    break;
                }
                currentFullTrajectory.Add(cam.points[i]);
            }
            for (int i = 0; i < traectory.Length; i++)
            {
                currentFullTrajectory.Add(traectory[i].transform);
            }
            cam.points = currentFullTrajectory.ToArray();
        }
    }
}
