/*
 * Turns on Amplitude logging and initializes Amplitude with the API key when the object awakes.
 */
using UnityEngine;


public class AnalyticsManager : MonoBehaviour
{
    private void Awake()
    {
        Amplitude amplitude = Amplitude.Instance;
        amplitude.logging = true;
        amplitude.init("YOUR_AMPLITUDE_API_KEY");
    }
}
