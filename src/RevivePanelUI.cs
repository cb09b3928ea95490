/*
 * Runs a revive countdown that drains timerProgress over reviveTime seconds of unscaled time,
 * pausing while the gem shop panel is open or an ad is showing. The player can pay gems, watch an
 * ad, or close the panel. Each of these, and the countdown reaching zero, raises
 * OnCharacterRevived: a paid or ad revive passes the stored MASTER_HEART_1 preference value, and
 * closing or timing out passes 0. Start launches the first countdown and sets _isStarted, so
 * OnEnable launches it on every later enable.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RevivePanelUI : MonoBehaviour
{
    public static event Action<int> OnCharacterRevived;

    public int reviveCost = 5;
    public Text reviveCostText;
    public Text gemCount;
    public float reviveTime = 5f;
    public Image timerProgress;
    public RectTransform hardReviveButton;
    public RectTransform adsReviveButton;
    private bool _isStarted;
    private bool _adsShowing;

    private void OnEnable()
    {
        // On the first enable OnEnable runs before Start, while _isStarted is still false, so only
        // Start begins that first countdown.
        if (_isStarted)
        {
            reviveCostText.text = reviveCost.ToString();
            gemCount.text = CollectedResourcesManager.Instance.GemsCount.ToString();
            StartCoroutine(StartRevive());
        }
        // Re-enabling restores the buttons that a previous paid revive or ad attempt disabled or
        // hid.
        hardReviveButton.GetComponent<Button>().interactable = true;
        adsReviveButton.GetComponent<Button>().interactable = true;
        hardReviveButton.gameObject.SetActive(true);
    }

    private void Start()
    {
        if (!_isStarted)
        {
            reviveCostText.text = reviveCost.ToString();
            gemCount.text = CollectedResourcesManager.Instance.GemsCount.ToString();
            StartCoroutine(StartRevive());
            _isStarted = true;
        }
    }

    public void Revive()
    {
        LevelCanvasSounds.Instance.PlayButtonSound();
        // Enough gems means the balance stays non-negative after paying. For example, 7 gems at
        // cost 5 leaves 2, and 4 gems opens the gem shop instead.
        if (CollectedResourcesManager.Instance.GemsCount - reviveCost >= 0)
        {
            hardReviveButton.GetComponent<Button>().interactable = false;
            hardReviveButton.gameObject.SetActive(false);
            CollectedResourcesManager.Instance.GemsCount -= reviveCost;
            gemCount.text = CollectedResourcesManager.Instance.GemsCount.ToString();
            if (OnCharacterRevived != null)
                OnCharacterRevived(PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString(), 0));
            Amplitude.Instance.logEvent("Revive");
        }
        else
        {
            InAppManager.Instance.ShowGemsPanel(null, "Revive");
        }
    }

    public void CloseRevive()
    {
        LevelCanvasSounds.Instance.PlayCloseButtonSound();
        if (OnCharacterRevived != null)
            OnCharacterRevived(0);
    }

    public void ShowAds()
    {
        LevelCanvasSounds.Instance.PlayButtonSound();
        // Setting this flag freezes the countdown in StartRevive while the ad plays.
        _adsShowing = true;
        adsReviveButton.GetComponent<Button>().interactable = false;
        Singleton<AdsController>.Instance.ShowAds(AdsComlete, AdsError);
        Amplitude.Instance.logEvent("Ad3");
    }

    private void AdsComlete()
    {
        // Stopping the countdown keeps it from reaching zero later and raising the event a second
        // time with 0.
        StopAllCoroutines();
        if (OnCharacterRevived != null)
            OnCharacterRevived(PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString(), 0));
        _adsShowing = false;
        Amplitude.Instance.logEvent("Adrevive");
    }

    private void AdsError()
    {
        adsReviveButton.GetComponent<Button>().interactable = true;
        // The error panel's callback clears _adsShowing, so the countdown resumes only after that
        // panel is dismissed.
        InAppManager.Instance.ShowAdsErrorPanel(OnAdsError);
    }

    private void OnAdsError()
    {
        _adsShowing = false;
    }

    private IEnumerator StartRevive()
    {
        var timer = 0f;
        while (timerProgress.fillAmount > 0f)
        {
            // Time only advances while neither the gem shop nor an ad is in front.
            if (!InAppManager.Instance.gemsBuyPanel.gameObject.activeSelf && !_adsShowing)
            {
                timer += Time.unscaledDeltaTime;
                // Clamping lets the fill reach exactly 0, which ends the loop.
                if (timer >= reviveTime)
                    timer = reviveTime;
                // With reviveTime 5 and timer 2.5, the fill is 1 - 0.5 = 0.5.
                timerProgress.fillAmount = 1f - (timer / reviveTime);
            }
            yield return null;
        }
        if (OnCharacterRevived != null)
            OnCharacterRevived(0);
    }
}
