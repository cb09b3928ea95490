/*
 * Stores level unlock flags and star ratings in PlayerPrefs, under keys built from chapter and
 * level numbers that both start at 1. A lazily created singleton provides the reads and writes.
 */
using UnityEngine;

public class LevelsManager
{
    private static LevelsManager _instance;

    /// <summary>
    /// Level count per chapter. LockLevels reads one entry per chapter, so there must be at least
    /// as many entries as chapters.
    /// </summary>
    public int[] levels = new int[] { 9, 12, 12, 12 };

    public static LevelsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LevelsManager();
            }

            return _instance;
        }
    }

    public void LockLevels()
    {
        var chapter = 0;
        var currentLevel = 0;
        for (var i = 0; i < ChaptersManager.chapters; i++)
        {
            chapter = i + 1;
            // Only missing keys are written, so the first level of each chapter starts unlocked
            // and existing progress is kept.
            if(!PlayerPrefs.HasKey( ConstansPrefs.Level + chapter + ":" + 1)) PlayerPrefs.SetInt(ConstansPrefs.Level + chapter + ":" + 1, 1);

            for (int j = 1; j < levels[i]; j++)
            {
                currentLevel =  j + 1;
                if (!PlayerPrefs.HasKey(ConstansPrefs.Level + chapter + ":" + currentLevel))
                {
                    PlayerPrefs.SetInt(ConstansPrefs.Level + chapter + ":" + currentLevel, 0);
                }
            }
        }
        PlayerPrefs.Save();
    }

    public int GetStarsOfLevel(int chapterIndex, int lvlIndex)
    {
        // A missing key reads as 0 stars.
        return PlayerPrefs.GetInt(ConstansPrefs.Level + chapterIndex + ":" + lvlIndex + ConstansPrefs.Stars);
    }


    public bool IsLevelUnlocked(int chapterIndex, int lvlIndex)
    {
        return (PlayerPrefs.GetInt(ConstansPrefs.Level + chapterIndex + ":" + lvlIndex) == 1);
    }

    /// <summary>
    /// Unlike UnlockLevel, this writes both values unconditionally, even if that lowers the stars.
    /// </summary>
    public void TestUnlockLevel(int chapterIndex, int levelIndex, int stars)
    {

        PlayerPrefs.DeleteKey(ConstansPrefs.Level + chapterIndex + ":" + levelIndex);
        PlayerPrefs.DeleteKey(ConstansPrefs.Level + chapterIndex + ":" + (levelIndex - 1) + ConstansPrefs.Stars);

        PlayerPrefs.SetInt(ConstansPrefs.Level + chapterIndex + ":" + levelIndex, 1);
        PlayerPrefs.SetInt(ConstansPrefs.Level + chapterIndex + ":" + (levelIndex - 1) + ConstansPrefs.Stars, stars);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stars are stored on the level before levelIndex. For example, finishing level 3 with 2 stars
    /// means calling with levelIndex 4. That unlocks level 4 only if LockLevels created its key,
    /// and raises level 3's stars to 2 if they were lower.
    /// </summary>
    public void UnlockLevel(int chapterIndex, int levelIndex, int stars)
    {
        if (PlayerPrefs.HasKey(ConstansPrefs.Level + chapterIndex + ":" + levelIndex))
        {
            PlayerPrefs.SetInt(ConstansPrefs.Level + chapterIndex + ":" + levelIndex, 1);
        }
        if (PlayerPrefs.GetInt(ConstansPrefs.Level + chapterIndex + ":" + (levelIndex - 1) + ConstansPrefs.Stars) < stars)
        {
            PlayerPrefs.SetInt(ConstansPrefs.Level + chapterIndex + ":" + (levelIndex - 1) + ConstansPrefs.Stars, stars);
        }

        PlayerPrefs.Save();
    }
}
