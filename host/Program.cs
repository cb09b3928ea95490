// Plays the engine's part: registers the build list, loads its first scene and runs frames at a
// fixed step until a scene is loaded that this example has no objects for.
// Usage: Host [--prefs <file>]   (PlayerPrefs are kept in that file; default: game.prefs)
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float Frame = 1f / 60f;
    const float MaxSeconds = 600f;

    static int Main(string[] args)
    {
        var prefs = "game.prefs";
        for (var i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--prefs") prefs = args[i + 1];

        Debug.Output = Console.Error;
        PlayerPrefs.FilePath = prefs;

        EngineHost.AddScene("Splash", () => new GameObject("SplashScreen").AddComponent<SplashScreenLoadder>());
        EngineHost.AddScene("Preloader", () => new GameObject("Preloader").AddComponent<PreloaderScene>());
        foreach (var name in new[] { "FirstTutorialLevel", "FullMountain", "level_A1.1", "LevelSelector" })
            EngineHost.AddScene(name);

        string stoppedAt = null;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine(scene.name);
            if (!EngineHost.HasObjects(scene.name)) stoppedAt = scene.name;
        };

        SceneManager.LoadScene(0);
        for (var t = 0f; stoppedAt == null && t < MaxSeconds; t += Frame)
            EngineHost.Step(Frame);

        PlayerPrefs.Save();
        if (stoppedAt == null)
        {
            Console.Error.WriteLine("No scene without objects was reached in " + MaxSeconds + " s.");
            return 1;
        }
        Console.WriteLine("Stopped at " + stoppedAt + ": this example has no objects for it.");
        return 0;
    }
}
