// Stand-in for the Supersonic (ironSource) rewarded-video SDK: no ad service; a shown video plays out on the
// next frame through SupersonicEvents (opened, start, end, rewarded, closed), or fails when none is available.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Supersonic
{
    static Supersonic _agent;
    static bool _videoAvailable = true;
    static readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

    static Supersonic()
    {
        EngineHost.AfterUpdate += dt =>
        {
            foreach (var p in _pending.Where(p => p.Key < Time.frameCount).ToList())
            {
                _pending.Remove(p);
                p.Value();
            }
        };
        EngineHost.OnReset += () =>
        {
            _agent = null;
            _videoAvailable = true;
            _pending.Clear();
        };
    }

    public static Supersonic Agent => _agent ?? (_agent = new Supersonic());

    /// <summary>Stand-in only: whether a rewarded video is available; a change raises onVideoAvailabilityChangedEvent.</summary>
    public static bool VideoAvailable
    {
        get => _videoAvailable;
        set
        {
            if (_videoAvailable == value) return;
            _videoAvailable = value;
            SupersonicEvents.RaiseAvailabilityChanged(value);
        }
    }

    public bool isRewardedVideoAvailable() => _videoAvailable;

    /// <summary>
    /// Nothing is requested from an ad network here: the outcome depends only on VideoAvailable,
    /// which changes only when something assigns it.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        Debug.Log("Supersonic: showRewardedVideo " + placementName + (_videoAvailable ? "" : " (no video available)"));
        if (!_videoAvailable)
        {
            _pending.Add(new KeyValuePair<int, Action>(Time.frameCount,
                () => SupersonicEvents.RaiseShowFail(new SupersonicError(509, "No ads to show"))));
            return;
        }
        _pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () =>
            SupersonicEvents.RaiseVideoShown(new SupersonicPlacement(placementName, "Reward", 1))));
    }
}

public static class SupersonicEvents
{
#pragma warning disable CS0414 // raised by the SDK's initialisation, which the game never starts
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
#pragma warning restore CS0414
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<SupersonicError> onRewardedVideoShowFailEvent;

    static SupersonicEvents() => EngineHost.OnReset += () =>
    {
        onRewardedVideoInitSuccessEvent = null;
        onRewardedVideoInitFailEvent = null;
        onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onVideoStartEvent = onVideoEndEvent = null;
        onVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoShowFailEvent = null;
    };

    internal static void RaiseAvailabilityChanged(bool available) => onVideoAvailabilityChangedEvent?.Invoke(available);
    internal static void RaiseShowFail(SupersonicError error) => onRewardedVideoShowFailEvent?.Invoke(error);

    /// <summary>
    /// All five events run one after another inside this call, so no time passes between video
    /// start and end, unlike a real rewarded video, which plays for its length while the viewer
    /// watches.
    /// </summary>
    internal static void RaiseVideoShown(SupersonicPlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onVideoStartEvent?.Invoke();
        onVideoEndEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class SupersonicError
{
    readonly int _code;
    readonly string _description;

    public SupersonicError(int code, string description)
    {
        _code = code;
        _description = description;
    }

    public int getCode() => _code;
    public string getDescription() => _description;
}

public class SupersonicPlacement
{
    readonly string _placementName, _rewardName;
    readonly int _rewardAmount;

    public SupersonicPlacement(string placementName, string rewardName, int rewardAmount)
    {
        _placementName = placementName;
        _rewardName = rewardName;
        _rewardAmount = rewardAmount;
    }

    public string getPlacementName() => _placementName;
    public string getRewardName() => _rewardName;
    public int getRewardAmount() => _rewardAmount;
}
