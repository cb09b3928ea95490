/*
 * Orthographic sizes are set for a 16:9 screen. On another aspect the size is changed so that the
 * camera shows the same width.
 */
using UnityEngine;

public static class CameraSizeChanger
{
    private const float DesignAspect = 16f / 9f;

    public static float ConvertCameraSizeViaCurrentAspect(Camera camera, float size)
    {
        return size * DesignAspect / camera.aspect;
    }

    public static bool IsAspectDifferentThen16On9(Camera camera)
    {
        return !Mathf.Approximately(camera.aspect, DesignAspect);
    }
}
