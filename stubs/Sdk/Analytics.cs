// Stand-ins for the analytics SDKs (Amplitude, AppsFlyer, GoogleAnalyticsV4): each keeps the events
// sent to it, in order, and logs them; nothing leaves the machine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    static Amplitude _instance;

    /// <summary>Stand-in only: the events logged, in order.</summary>
    public readonly List<string> Events = new List<string>();

    static Amplitude() => EngineHost.OnReset += () => _instance = null;

    public static Amplitude Instance => _instance ?? (_instance = new Amplitude());

    public bool logging;
    public string ApiKey { get; private set; }

    public void init(string apiKey) => ApiKey = apiKey;

    public void logEvent(string eventName)
    {
        Events.Add(eventName);
        if (logging) Debug.Log("Amplitude: " + eventName);
    }
}

public static class AppsFlyer
{
    /// <summary>Stand-in only: the events tracked, in order, with their values.</summary>
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events =
        new List<KeyValuePair<string, Dictionary<string, string>>>();

    static AppsFlyer() => EngineHost.OnReset += () => Events.Clear();

    public static string AppsFlyerKey { get; private set; }
    public static string AppId { get; private set; }

    public static void setAppsFlyerKey(string key) => AppsFlyerKey = key;
    public static void setAppID(string appId) => AppId = appId;

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
        Debug.Log("AppsFlyer: " + eventName + " " + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    /// <summary>Stand-in only: the screens logged, in order.</summary>
    public readonly List<string> Screens = new List<string>();

    public void LogScreen(string title)
    {
        Screens.Add(title);
        Debug.Log("GoogleAnalytics: " + title);
    }
}
