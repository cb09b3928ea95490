// Base of every test: a fresh start of the player (no objects, no saved values, the game's static
// state as the process began) and helpers that play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly CultureInfo _culture = CultureInfo.CurrentCulture;

    protected GameTest()
    {
        EngineHost.Reset();
        GameStatics.Restore();
    }

    public virtual void Dispose()
    {
        var errors = EngineHost.Errors.ToList();
        EngineHost.Reset();
        CultureInfo.CurrentCulture = _culture; // a test that changes the device's culture gets it back
        if (errors.Count > 0) throw new AggregateException("The game threw into the frame loop", errors);
    }

    /// <summary>Registers the build list: scenes with a builder get objects, the others load empty.</summary>
    protected static void BuildList(params (string name, Action build)[] scenes)
    {
        foreach (var (name, build) in scenes) EngineHost.AddScene(name, build);
    }

    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>A UI element: a GameObject with a RectTransform.</summary>
    protected static T Ui<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>The loader every scene holds, through which sounds are looked up by name; its
    /// MusicManager lists no clips, so the game's sounds play silent.</summary>
    protected static MusicManagerAssetLoader Sounds()
    {
        var loader = new GameObject("MusicManagerAssetLoader");
        loader.SetActive(false);
        var sounds = loader.AddComponent<MusicManagerAssetLoader>();
        sounds.MusicManagerAsset = ScriptableObject.CreateInstance<MusicManager>();
        loader.SetActive(true);
        return sounds;
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;
}

/// <summary>Puts the static fields of the game's classes back to their values at the start.</summary>
static class GameStatics
{
    static List<(FieldInfo field, object value, object[] items)> _initial;

    public static void Restore()
    {
        if (_initial == null) Capture();
        foreach (var (field, value, items) in _initial)
        {
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (items == null) continue;
            if (value is IList list) { list.Clear(); foreach (var i in items) list.Add(i); }
            else if (value is IDictionary dict) { dict.Clear(); foreach (DictionaryEntry e in items) dict.Add(e.Key, e.Value); }
        }
    }

    static object[] Entries(IDictionary d)
    {
        var entries = new List<object>();
        foreach (DictionaryEntry e in d) entries.Add(e);
        return entries.ToArray();
    }

    static void Capture()
    {
        var game = typeof(LevelsManager).Assembly;
        var types = new HashSet<Type>(game.GetTypes().Where(t => !t.ContainsGenericParameters));
        foreach (var t in types.ToList())
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && !b.ContainsGenericParameters && b.Assembly == game) types.Add(b);
        _initial = new List<(FieldInfo, object, object[])>();
        foreach (var t in types)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral) continue;
                var v = f.GetValue(null);
                object[] items = v is IList l ? l.Cast<object>().ToArray() : v is IDictionary d ? Entries(d) : null;
                _initial.Add((f, v, items));
            }
        }
    }
}
