/*
 * Stores chapter unlock flags in PlayerPrefs, one key per chapter numbered from 1. A lazily created
 * singleton provides the reads and writes, like LevelsManager.
 */
using System;
using UnityEngine;

public class ChaptersManager
{
    private const string ChapterKey = "Chapter";

    private static ChaptersManager _instance;

    /// <summary>
    /// Chapter count. LevelsManager.levels holds one level count per chapter.
    /// </summary>
    public static int chapters = 4;

    public static event Action<int> ChapterUnlocked;

    public static ChaptersManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChaptersManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The name of the map's ChapterUI object of the latest unlocked chapter.
    /// </summary>
    public string CurrentChapter
    {
        get
        {
            var current = 1;
            for (var chapter = 1; chapter <= chapters; chapter++)
            {
                if (IsChapterUnlocked(chapter))
                {
                    current = chapter;
                }
            }
            return ChapterKey + current;
        }
    }

    public void LockChapters()
    {
        for (var chapter = 1; chapter <= chapters; chapter++)
        {
            // Only missing keys are written, so the first chapter starts unlocked and existing
            // progress is kept.
            if (!PlayerPrefs.HasKey(ChapterKey + chapter))
            {
                PlayerPrefs.SetInt(ChapterKey + chapter, chapter == 1 ? 1 : 0);
            }
        }
        PlayerPrefs.Save();
    }

    public bool IsChapterUnlocked(int chapter)
    {
        return PlayerPrefs.GetInt(ChapterKey + chapter) == 1;
    }

    /// <summary>
    /// Unlocks the first locked chapter and raises ChapterUnlocked with its number.
    /// </summary>
    public void UnlockChapter()
    {
        for (var chapter = 1; chapter <= chapters; chapter++)
        {
            if (!IsChapterUnlocked(chapter))
            {
                PlayerPrefs.SetInt(ChapterKey + chapter, 1);
                PlayerPrefs.Save();
                if (ChapterUnlocked != null)
                {
                    ChapterUnlocked(chapter);
                }
                return;
            }
        }
    }
}
