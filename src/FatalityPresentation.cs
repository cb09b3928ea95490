/*
 * Asset holding slow-motion and camera zoom settings: a curve, a duration and a strength for each,
 * with zoom and camera move values limited to 0–1 in the inspector.
 */
using UnityEngine;

public class FatalityPresentation : ScriptableObject
{
    [Header("Time Scaling")]
    public AnimationCurve timeSlowingCurve;
    public float slowTimeLength = 1.2f;
    [Range(0, 1)]
    public float slowTimeValue = 0.7f;

    [Header("Camera Zoom Scaling")]
    public AnimationCurve zoomCurve;
    public float zoomTimeLength = 1.2f;
    [Range(0, 1)]
    public float zoomValue = 0.1f;
    [Range(0, 1)]
    public float cameraMoveValue = 0.6f;
}
