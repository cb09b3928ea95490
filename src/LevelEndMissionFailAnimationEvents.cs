/*
 * Forwards the fly and break medal sounds of a failed level to LevelCanvasSounds.Instance; its
 * lifecycle methods are empty.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelEndMissionFailAnimationEvents : MonoBehaviour
{
    public void PlayFlySound()
    {
        LevelCanvasSounds.Instance.PlayMedalsFlyLevelEndSound();
    }
    
    public void PlayFailBreakSound()
    {
        LevelCanvasSounds.Instance.PlayMedalsBraekLevelEndSound();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
