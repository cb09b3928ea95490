/*
 * Holds a gesture name, its icon and the minimum recognition score a drawn gesture must reach.
 */
using UnityEngine;

public class GesturePrefab : MonoBehaviour {
    public string gestureName;
    public Sprite sprite;
    public float gestureQuality = 0.9f;
}
