/*
 * Shows rewarded video ads through Unity Ads. When a show attempt ends, it runs the caller's
 * success callback and logs an AppsFlyer content-view event. If ads are unsupported or not ready,
 * it runs the error callback instead. ShowAds always takes the Unity Ads path. A Supersonic
 * rewarded-video path keeps the two callbacks in static fields so that its SDK event handlers can
 * reach them later. A closed video ends that path with the stored success callback, while an
 * unavailable or failed video passes both callbacks on to the Unity Ads path. InitAds and OnPaused
 * have empty bodies, so initialization and pause notifications have no effect here.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;


public class AdsModel
{
    /// <summary>
    /// Использование рекламы
    /// true - используем юнити реклама
    /// false - используем Супер самоу
    /// </summary>
    private const bool USE_UNITY_ADS = true;

    private const bool USE_SUPERSONIC_ADS = false;


    #region Supersonic

    /// <summary>
    /// These are Supersonic settings; _placementId is the placement name passed to
    /// showRewardedVideo.
    /// </summary>
    static string _appKey = "YOUR_SUPERSONIC_APP_KEY";
    static string _uniqueUserId = "demoUserUnity";
    static string _placementId = "CommonVideo";

    /// <summary>
    /// Колбэк, что реклама была показана
    /// </summary>
    private static Action _adsShownCallbackSupersonic;

    /// <summary>
    /// Колбэк, что реклама закончилась ошибкой
    /// </summary>
    private static Action _adsErrorCallbackSupersonic;
    #endregion

    #region Unity Ads

    /// <summary>
    /// Отправка ивента в аппс флаер о просмотре рекламы
    /// </summary>
    private static void SendAppsFlyerEvent()
    {
        // This event marks a viewed ad, and both the Unity Ads path and the Supersonic path send
        // it after a successful show.
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_content_type", "AdsShown");
        AppsFlyer.trackRichEvent("af_content_view", eventValue);
    }

    private static void ShowUnityAds(Action adsShownCallBack, Action adsErrorCallBack)
    {
        // On an unsupported platform no show is attempted and the error callback runs at once.
        if (!Advertisement.isSupported)
        {
            if (adsErrorCallBack != null)
                adsErrorCallBack();
            return;
        }

        //если реклама загружена и проиндексирована, запускаем
        if (Advertisement.IsReady() && Advertisement.isInitialized)
        {
            // A show happens only when Unity Ads is both ready and initialized; in every other
            // case the error callback runs.
            ShowOptions options = new ShowOptions();
            // This runs for every ShowResult, so a finished, skipped or failed video all count as
            // shown. For example, a video the player skips still runs adsShownCallBack and sends
            // the AppsFlyer event.
            options.resultCallback = (ShowResult result) =>
            {
                if (adsShownCallBack != null)
                    adsShownCallBack();

                SendAppsFlyerEvent();
            };
            // No placement id is given; the ShowOptions object only carries the result callback.
            Advertisement.Show(null, options);
        }
        else
        {
            if (adsErrorCallBack != null)
                adsErrorCallBack();
        }
    }
    #endregion Unity Ads

    /// <summary>
    /// This always uses Unity Ads, whatever the USE_UNITY_ADS and USE_SUPERSONIC_ADS constants say.
    /// </summary>
    public static void ShowAds(Action adsShownCallBack, Action adsErrorCallBack)
    {
        ShowUnityAds(adsShownCallBack, adsErrorCallBack);
    }

    public static void InitAds()
    {
    }


    #region SUPERSONIC

    /// <summary>
    /// Each call adds one more subscription to every event, so calling this twice would run each
    /// handler twice per event.
    /// </summary>
    private static void HookUpEvents()
    {
        SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;

        SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
        SupersonicEvents.onVideoStartEvent += VideoStartEvent;
        SupersonicEvents.onVideoEndEvent += VideoEndEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;

        SupersonicEvents.onRewardedVideoShowFailEvent += RewardedVideoShowFailEvent;
    }

    # region RewardedVideo API delegate methods
    //This method will trigger when rewarded video has initialzied.
    //You can consider placing your 'supersonic.showRewardedVideo' in here
    //Please note that for the first time of initialization,
    //rewardedVideoAvailabilityChangedEvent(true) will not be called
    //Therefore, unless in your case you need to look into the availability of rewarded video,
    //which is a something unlikely for rewardedVideo, it might make more sense to place the enablement
    //of video play button (in your game/app) in here, regardless the availability.
    static void RewardedVideoInitSuccessEvent()
    {
        Debug.Log("I got RewardedVideoInitSuccessEvent");
    }
    //This method will trigger when the availability of the rewarded video has change.
    //Please notice that in situation where user dont have internet connection, rewarded video will always return as unavailable
    //When availability is true, you can consider enabling your video play button
    //When availability is false, you can consider disabling your video play button
    static void VideoAvailabilityChangedEvent(bool canShowAd)
    {
        Debug.Log("I got VideoAvailabilityChangedEvent, value = " + canShowAd);
    }
    //This method will trigger when rewarded video initializaiton is failed
    //For example, in situation where user has no internet access
    static void RewardedVideoInitFailEvent(SupersonicError error)
    {
        Debug.Log("I got RewardedVideoInitFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }

    //This method will trigger when rewarded video has opened
    static void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("I got RewardedVideoAdOpenedEvent");
    }
    //This method will trigger when the user has been rewarded
    static void RewardedVideoAdRewardedEvent(SupersonicPlacement ssp)
    {
        Debug.Log("I got RewardedVideoAdRewardedEvent, Placement Name = " + ssp.getPlacementName()
            + " , amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
    }

    //This method will trigger when rewarded video has closed
    static void RewardedVideoAdClosedEvent()
    {
        Debug.Log("I got RewardedVideoAdClosedEvent");
        // Closing the video counts as a successful show whether or not the rewarded event arrived
        // first.
        SupersonicVideoShown();
    }
    //This method will trigger when the video played starts
    static void VideoStartEvent()
    {
        Debug.Log("I got VideoStartEvent");
    }
    //This method will trigger when the video has ended
    static void VideoEndEvent()
    {
        Debug.Log("I got VideoEndEvent");
    }
    //This method will trigger when the video failed to show
    static void RewardedVideoShowFailEvent(SupersonicError error)
    {
        Debug.Log("I got RewardedVideoShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
        // A failed Supersonic show falls back to Unity Ads with the callbacks stored for the
        // current request.
        SupersonicVideoError();
    }
    # endregion

    public static void OnPaused(Boolean isPaused)
    {
    }
    /// <summary>
    /// Показ видео роликов от Supersonic
    /// </summary>
    /// <param name="adsShownCallBack"></param>
    /// <param name="adsErrorCallBack"></param>
    static void ShowRewardedVideoFromSupersonic(Action adsShownCallBack, Action adsErrorCallBack)
    {
        // The callbacks are stored statically because the result comes later through SDK events. A
        // new request overwrites any callbacks that are still pending.
        _adsShownCallbackSupersonic = adsShownCallBack;
        _adsErrorCallbackSupersonic = adsErrorCallBack;
        Debug.Log("ShowRewardedVideo request started");
        if (Supersonic.Agent.isRewardedVideoAvailable())
        {
            Debug.Log("isRewardedVideoAvailable = true");
            Supersonic.Agent.showRewardedVideo(_placementId);
        }
        else
        {
            Debug.Log("isRewardedVideoAvailable = false");
            // When no Supersonic video is available, the request goes straight to the Unity Ads
            // fallback.
            SupersonicVideoError();
        }
    }

    private static void SupersonicVideoShown()
    {
        // The callback is cleared after it runs, so a repeated closed event neither runs it again
        // nor can it fire for a later request.
        if (_adsShownCallbackSupersonic != null)
        {
            _adsShownCallbackSupersonic();
            _adsShownCallbackSupersonic = null;
        }

        SendAppsFlyerEvent();
    }

    private static void SupersonicVideoError()
    {
        // The Unity path receives the stored callbacks as plain arguments, so it runs them itself
        // and does not touch the static fields.
        ShowUnityAds(_adsShownCallbackSupersonic, _adsErrorCallbackSupersonic);
    }
    #endregion SUPERSONIC
    public AdsModel ()
    {
    }
}
