// J4 rules: the lock and unlock keys of LevelsManager and ChaptersManager.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the LevelsManager and ChaptersManager instances and reads their state back
/// through their query methods and PlayerPrefs keys.
/// </summary>
public class ProgressRulesTests : GameTest
{
    [Fact]
    public void LockLevelsUnlocksEachChaptersFirstLevelOnly()
    {
        LevelsManager.Instance.LockLevels();

        for (var chapter = 1; chapter <= ChaptersManager.chapters; chapter++)
        {
            Assert.True(LevelsManager.Instance.IsLevelUnlocked(chapter, 1));
            Assert.False(LevelsManager.Instance.IsLevelUnlocked(chapter, 2));
            // The key joins the chapter number and that chapter's entry in levels, indexed from 0,
            // so chapter 1 reads levels[0].
            Assert.True(PlayerPrefs.HasKey("Level" + chapter + ":" + LevelsManager.Instance.levels[chapter - 1]));
        }
        Assert.False(PlayerPrefs.HasKey("Level1:10"));
    }

    [Fact]
    public void UnlockLevelNeedsALockedKeyAndOnlyRaisesStars()
    {
        // Called before LockLevels, the unlock leaves level 3 locked, yet level 2's star count
        // already reads 2.
        LevelsManager.Instance.UnlockLevel(1, 3, 2);
        Assert.False(LevelsManager.Instance.IsLevelUnlocked(1, 3));
        Assert.Equal(2, LevelsManager.Instance.GetStarsOfLevel(1, 2));

        LevelsManager.Instance.LockLevels();
        // After locking, a lower star count of 1 unlocks level 3 but leaves level 2 at its 2
        // stars.
        LevelsManager.Instance.UnlockLevel(1, 3, 1);
        Assert.True(LevelsManager.Instance.IsLevelUnlocked(1, 3));
        Assert.Equal(2, LevelsManager.Instance.GetStarsOfLevel(1, 2));

        LevelsManager.Instance.UnlockLevel(1, 3, 3);
        Assert.Equal(3, LevelsManager.Instance.GetStarsOfLevel(1, 2));
    }

    [Fact]
    public void ChaptersUnlockInOrderAndRaiseTheirNumber()
    {
        var raised = new List<int>();
        ChaptersManager.ChapterUnlocked += raised.Add;
        ChaptersManager.Instance.LockChapters();
        Assert.True(ChaptersManager.Instance.IsChapterUnlocked(1));
        Assert.False(ChaptersManager.Instance.IsChapterUnlocked(2));
        Assert.Equal("Chapter1", ChaptersManager.Instance.CurrentChapter);

        // The LockChapters call after it keeps chapter 2 unlocked and moves CurrentChapter on, so
        // locking does not undo an unlock.
        ChaptersManager.Instance.UnlockChapter();
        ChaptersManager.Instance.LockChapters();
        Assert.True(ChaptersManager.Instance.IsChapterUnlocked(2));
        Assert.Equal("Chapter2", ChaptersManager.Instance.CurrentChapter);

        ChaptersManager.Instance.UnlockChapter();
        ChaptersManager.Instance.UnlockChapter();
        ChaptersManager.Instance.UnlockChapter();
        // Four UnlockChapter calls raise only three numbers, 2, 3 and 4; the last call raises
        // nothing.
        Assert.Equal(new[] { 2, 3, 4 }, raised);
    }
}
