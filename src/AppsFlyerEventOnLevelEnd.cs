/*
 * Sends an AppsFlyer tutorial-completion event when the player enters this trigger, records a
 * PlayerPrefs flag after sending and removes itself. On Start, the component destroys itself if
 * that flag is already set, so the event is sent only once per install.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
///     Отправка ивента в аппс флаер о прохождении уровня. 
/// </summary>
public class AppsFlyerEventOnLevelEnd : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        TrackEvent();
    }

    private void TrackEvent()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_success", "true");
        AppsFlyer.trackRichEvent("af_tutorial_completion", eventValue);
        PlayerPrefs.SetInt("AppsFlyerFullTutorialCompleteEventSent", 1);
        Destroy(this);
    }

    void Start()
	{
		// The flag defaults to 0, so a first run keeps the component; only a stored 1 removes it.
		if (PlayerPrefs.GetInt("AppsFlyerFullTutorialCompleteEventSent", 0) == 1)
        {
			Destroy (this);
		}
	}
   

}
