// J1: launch routing from the Splash and Preloader scenes.
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    static void StartGame()
    {
        // Splash is registered first, so build index 0 launches it; the four destination scenes
        // get no builder.
        BuildList(
            ("Splash", () => Make<SplashScreenLoadder>()),
            ("Preloader", () => Make<PreloaderScene>()),
            ("FirstTutorialLevel", null), ("FullMountain", null), ("level_A1.1", null), ("LevelSelector", null));
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The tutorial flags pick the route: nothing done goes to FirstTutorialLevel, only the first
    /// tutorial to FullMountain, and both plus the before-first-level flag to level_A1.1. Anything
    /// else goes to LevelSelector, whatever the feature flag.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0, 0, "FirstTutorialLevel")]
    [InlineData(1, 0, 0, 0, "FullMountain")]
    [InlineData(1, 1, 0, 1, "level_A1.1")]
    [InlineData(1, 1, 0, 0, "LevelSelector")]
    [InlineData(1, 1, 1, 0, "LevelSelector")]
    public void LaunchRoutesByTutorialProgress(int tutor, int princess, int feature, int beforeFirstLevel, string expected)
    {
        PlayerPrefs.SetInt("TutorLevelComplete", tutor);
        PlayerPrefs.SetInt("TutorFullMountainSavePrincesseComplete", princess);
        PlayerPrefs.SetInt("TutorFeatureLevelComplete", feature);
        PlayerPrefs.SetInt("TutorLevelSelectorBeforeFirstLevelComplete", beforeFirstLevel);
        StartGame();

        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Preloader", 5f));
        // Time.time counts from the launch, so reaching Preloader before 3.5 s (1 s plus 2.5 s)
        // would fail.
        Assert.True(Time.time >= 3.5f, "the splash waits 1 s, then holds the next scene for 2.5 s");
        Assert.True(EngineHost.RunUntil(() => ActiveScene == expected, 5f));
        // Whatever the route, the launch seeds the first heart at 1, marks a non-first start and
        // unlocks chapter 1 and level 4 of chapter 1.
        Assert.Equal(1, PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString()));
        Assert.Equal(1, PlayerPrefs.GetInt("GameStartedNotFirstTime"));
        Assert.True(ChaptersManager.Instance.IsChapterUnlocked(1));
        Assert.True(LevelsManager.Instance.IsLevelUnlocked(4, 1));
    }

    [Fact]
    public void LaunchKeepsSavedHeartUpgradeAndProgress()
    {
        // Preset saves must survive that seeding: a heart at 3 stays 3, not 1.
        PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), 3);
        PlayerPrefs.SetInt("Level1:2", 1);
        PlayerPrefs.SetInt("Chapter2", 1);
        StartGame();

        // No tutorial flags are set, so the route is FirstTutorialLevel.
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "FirstTutorialLevel", 10f));
        Assert.Equal(3, PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString()));
        Assert.True(LevelsManager.Instance.IsLevelUnlocked(1, 2));
        Assert.True(ChaptersManager.Instance.IsChapterUnlocked(2));
    }
}
