// Stand-in for the native rate-us dialog (Mobile Native Popups): no dialog is drawn; on the frame after Start
// the user answers with the stand-in's answer and OnComplete fires with it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
    /// <summary>Stand-in only: the button the user picks in the dialog.</summary>
    public static MNDialogResult Answer = MNDialogResult.REMIND;

    static readonly List<KeyValuePair<int, MobileNativeRateUs>> _open = new List<KeyValuePair<int, MobileNativeRateUs>>();

    readonly string _title, _message, _yes, _later, _no;
    string _appleId, _androidAppUrl;

    public event Action<MNDialogResult> OnComplete;

    static MobileNativeRateUs()
    {
        EngineHost.AfterUpdate += dt =>
        {
            foreach (var d in _open.Where(d => d.Key < Time.frameCount).ToList())
            {
                _open.Remove(d);
                Debug.Log("MobileNativeRateUs: " + d.Value._title + " -> " + Answer);
                d.Value.OnComplete?.Invoke(Answer);
            }
        };
        EngineHost.OnReset += () =>
        {
            Answer = MNDialogResult.REMIND;
            _open.Clear();
        };
    }

    public MobileNativeRateUs(string title, string message, string yes, string later, string no)
    {
        _title = title;
        _message = message;
        _yes = yes;
        _later = later;
        _no = no;
    }

    public void SetAppleId(string appleId) => _appleId = appleId;
    public void SetAndroidAppUrl(string url) => _androidAppUrl = url;

    public void Start()
    {
        Debug.Log("MobileNativeRateUs: " + _title + " / " + _message + " [" + _yes + " | " + _later + " | " + _no + "]");
        _open.Add(new KeyValuePair<int, MobileNativeRateUs>(Time.frameCount, this));
    }
}
