/*
 * Asset holding the camera speed-up coefficients that LevelCamera loads in Start and saves back on
 * disable.
 */
using UnityEngine;

public class SpeedUpSettings : ScriptableObject {

    [Range(0f, 5f)]
    public float speedUpStartCoef = 0f;
    [Range(0f, 5f)]
    public float speedUpEndCoef = 1f;
    [Range(0f, 1f)]
    public float speedUpBorder = 0.3f;
}
