/*
 * Logs "Start" plus the bracketed scene name to Amplitude when the scene begins.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class AnalyticsOnSceneStart : MonoBehaviour 
{
    void Start () 
    {
        Amplitude.Instance.logEvent("Start" + AnalyticsKeysAndNames.GetSceneName(SceneManager.GetActiveScene()));
    }
}
