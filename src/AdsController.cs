/*
 * Passes ad display, initialization and app-pause notifications straight through to the static
 * AdsModel; success and error callbacks reach the ad code unchanged.
 */
using System;


public class AdsController : Singleton<AdsController>
{
    /// <summary>
    /// Показывает баннер, засчитывает, если все закончилось успешно
    /// </summary>
    public void ShowAds(Action adsShownCallBack, Action adsErrorCallBack)
    {
        AdsModel.ShowAds(adsShownCallBack, adsErrorCallBack);
    }

    private void OnApplicationPause(bool isPaused)
    {
        AdsModel.OnPaused(isPaused);
    }

    public void InitAds()
    {
        AdsModel.InitAds();
    }
}
