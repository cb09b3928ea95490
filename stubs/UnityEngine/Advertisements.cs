// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service; a shown ad ends on the next frame and its
// result callback gets the stand-in's result, or Failed when no ad is ready.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Stand-in only: whether the platform supports ads.</summary>
        public static bool Supported = true;
        /// <summary>Stand-in only: whether the ad service has initialized.</summary>
        public static bool Initialized = true;
        /// <summary>Stand-in only: whether an ad is ready to show (false: the not-ready path runs).</summary>
        public static bool Ready = true;
        /// <summary>Stand-in only: how a shown ad ends.</summary>
        public static ShowResult Result = ShowResult.Finished;
        /// <summary>Stand-in only: the placements shown (null: the default one), in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        static readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

        static Advertisement()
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
                Supported = Initialized = Ready = true;
                Result = ShowResult.Finished;
                Shown.Clear();
                _pending.Clear();
            };
        }

        public static bool isSupported => Supported;
        public static bool isInitialized => Initialized;

        public static bool IsReady(string placementId = null) => Supported && Initialized && Ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? Result : ShowResult.Failed;
            if (result != ShowResult.Failed) Shown.Add(placementId);
            Debug.Log("Advertisement: " + (placementId ?? "default") + " " + result);
            var callback = showOptions?.resultCallback;
            _pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () => callback?.Invoke(result)));
        }
    }
}
