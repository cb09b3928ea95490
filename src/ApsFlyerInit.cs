/*
 * Sets the AppsFlyer dev key and app id when the object awakes.
 */
using UnityEngine;

public class ApsFlyerInit : MonoBehaviour
{
	void Awake()
	{
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID("YOUR_ANDROID_PACKAGE_NAME_HERE");
    }
}
