/*
 * Shows a map minigame's ad panel in one of two states. While the cooldown timer runs, the ad
 * button is hidden and the second message shows. When the timer's static finish event fires, the
 * button returns with the first message and the stored count of shown ads resets to zero. The
 * panel listens only while enabled.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdsPanelMinigame : MonoBehaviour
{

    public UiTextFieldLocalize textToLocalize;
    public GameObject showAdsButton;
    public MapMiniGameTimer timer;
    public string firstMessageLocalizationKey = "MapMinigame_AdsText1";
    public string secondMessageLocalizationKey = "MapMinigame_AdsText2";

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	private void OnEnable()
	{
		// Removing before adding keeps a single subscription across repeated enables.
		MapMiniGameTimer.TimerCountDownFinished -= OnTimerFinished;
        MapMiniGameTimer.TimerCountDownFinished += OnTimerFinished;
	}

	private void OnDisable()
	{
		MapMiniGameTimer.TimerCountDownFinished -= OnTimerFinished;
	}

	public bool CheckIfTimerNeeded()
    {
	    return timer.isTimerCountDownNeeded;
    }

    void ShowPanel()
    {
	    showAdsButton.SetActive(false);
	    this.gameObject.SetActive(true);
	    textToLocalize.ChangeKey(secondMessageLocalizationKey);
    }

	public void ShowTimerOnAllAveliableAdsShown()
    {
	    ShowPanel();
		timer.StartTimer();
	}

	public void ShowTimerIfStartedMinigameWithStillTimer()
	{
		ShowPanel();
		timer.CheckAndShowTimerIfNeeded();
	}

	void OnTimerFinished()
    {
	    showAdsButton.SetActive(true);
	    textToLocalize.ChangeKey(firstMessageLocalizationKey);
	    PlayerPrefs.SetInt("AdsShownTimes", 0);
    }
}
