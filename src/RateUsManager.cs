/*
 * Builds the native rate dialog from localized strings, sets the store ids, shows the dialog and
 * logs a showRate analytics event. When the dialog closes, the choice is stored in PlayerPrefs
 * before RateUsWindowClickedButton is raised. Rating and declining both set RateUsComplete, after
 * which RateUsCallOnClick fires without prompting. Choosing remind sets RemindToRateLater.
 */
using UnityEngine;
using System;

public class RateUsManager : Singleton<RateUsManager>
{
    public event Action RateUsWindowClickedButton;

    public string appleId = "APPLE_APP_ID";
    public string androidAppUrl = "market://details?id=ANDROID_APP_ID";

    public void ShowRateUs()
    {
        string title = TextLocalization.Get("RateUs_caption");
        string mess = TextLocalization.Get("RateUs_mainText");
        string yes= TextLocalization.Get("RateUs_rateButton");
        string later = TextLocalization.Get("RateUs_remindButton");
        string no = TextLocalization.Get("RateUs_cancel");
        MobileNativeRateUs rateUs = new MobileNativeRateUs( title, mess, yes, later, no);

        rateUs.SetAppleId(appleId);

        rateUs.SetAndroidAppUrl(androidAppUrl);
        rateUs.OnComplete += OnRatePopUpClose;
        Debug.Log("Rate Us Called");
        rateUs.Start();
        Amplitude.Instance.logEvent("showRate");
    }

    void OnRatePopUpClose (MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.RATED:
                PlayerPrefs.SetInt("RateUsComplete", 1);
                Debug.Log("Rate Option pickied");
                break;
            case MNDialogResult.REMIND:
                Debug.Log("Remind Option pickied");
                PlayerPrefs.SetInt("RemindToRateLater", 1);
                break;
            case MNDialogResult.DECLINED:
                PlayerPrefs.SetInt("RateUsComplete", 1);
                Debug.Log("Declined Option pickied");
                break;
        }

        // The event is raised for every result, including values the switch doesn't handle, so
        // listeners run whichever way the dialog closed.
        if (RateUsWindowClickedButton != null)
        {
            RateUsWindowClickedButton.Invoke();
        }
    }

}
