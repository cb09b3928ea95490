/*
 * Starts ad initialization through the AdsController singleton when the object awakes.
 */
using UnityEngine;


public class AdsInitializer : MonoBehaviour
{
    private void Awake()
    {
        AdsController.Instance.InitAds();
    }
}
