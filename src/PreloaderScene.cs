/*
 * First scene after launch: chooses the next scene from stored tutorial flags, loads it
 * asynchronously and holds activation for manualDelayTime seconds. It also stores default values
 * and locks chapters and levels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloaderScene : MonoBehaviour
{
    public GoogleAnalyticsV4 googleAnalytics;
    AsyncOperation _asyncOperation;
    public float manualDelayTime = 2.5f;

    bool IsLevelSelectorTutorPassed {
        get { return PlayerPrefs.GetInt("LevelSelectorTutorial", 0) == 1; }
    }

    bool IsFirstTutorPassed {
        get { return PlayerPrefs.GetInt("TutorLevelComplete", 0) == 1; }
    }

    bool IsTutorBeforeFirstLevelPassed {
        get { return PlayerPrefs.GetInt("TutorLevelSelectorBeforeFirstLevelComplete") == 1; }
    }

    bool IsFeatureLevelPassed {
        get { return PlayerPrefs.GetInt("TutorFeatureLevelComplete", 0) == 1; }
    }

    bool IsTutorialMountainPrincessPassed {
        get { return PlayerPrefs.GetInt("TutorFullMountainSavePrincesseComplete", 0) == 1; }
    }

    void Start()
    {
        // The first heart's upgrade level starts at 1 when it has never been stored.
        if (!PlayerPrefs.HasKey(CageType.MASTER_HEART_1.ToString())) {
            PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), 1);
        }
        // The branches cover every flag combination, so exactly one scene load starts. When both
        // the first tutorial and the mountain tutorial are done but the feature level is not, the
        // choice depends on the tutorial before the first level.
        if (IsFirstTutorPassed && IsFeatureLevelPassed && IsTutorialMountainPrincessPassed) {
            LoadNextLevel("LevelSelector");
            #region first start
        } else if (!IsFirstTutorPassed) {
            LoadNextLevel("FirstTutorialLevel");
        } else if (!IsTutorialMountainPrincessPassed) {
            LoadNextLevel("FullMountain");
        } else if (!IsFeatureLevelPassed) {
            if (IsTutorBeforeFirstLevelPassed) {
                LoadNextLevel("level_A1.1");
            } else {
                LoadNextLevel("LevelSelector");
            }
        }
        #endregion first start

        if (!PlayerPrefs.HasKey("GameStartedNotFirstTime")) {
            PlayerPrefs.SetInt("GameStartedNotFirstTime", 1);
        }


        ChaptersManager.Instance.LockChapters();
        LevelsManager.Instance.LockLevels();
    }

    void AnalyticsStarted()
    {
        if (googleAnalytics)
            googleAnalytics.LogScreen("AppStarted2");
    }

    void LoadNextLevel(string nameLevel)
    {
        _asyncOperation = SceneManager.LoadSceneAsync(nameLevel);
        _asyncOperation.allowSceneActivation = false;
        StartCoroutine(ManualTimeWait());
    }

    IEnumerator ManualTimeWait()
    {
        yield return new WaitForSeconds(manualDelayTime);
        // Activation is held back until the delay ends even if loading finishes sooner.
        _asyncOperation.allowSceneActivation = true;
    }
}
