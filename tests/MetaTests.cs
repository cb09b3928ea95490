// J7 daily reward, J8 dragon reminder, J16 rate-us, J17 notifications, J18 reset, J19 analytics, J20 sounds.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Assets.SimpleAndroidNotifications;

public class MetaTests : MetaScene
{
    static void SeenMapTutorial() => PlayerPrefs.SetInt("TutorLevelSelectorComplete", 1);

    static void OpenMap(Action build)
    {
        BuildList(("LevelSelector", build));
        SceneManager.LoadScene("LevelSelector");
        EngineHost.Step();
    }

    // J7: once a calendar day the modal pays 5 gems into the wallet; not again the same day.
    // J7 (mend): not again either when the device's culture changed since the show (date kept in the invariant culture).
    [Theory]
    [InlineData(null, null)]
    [InlineData("en-US", "th-TH")]
    public void DailyRewardPaysFiveGemsOnceADay(string shownIn, string checkedIn)
    {
        void Device(string name) { if (name != null) CultureInfo.CurrentCulture = new CultureInfo(name); }
        Device(shownIn);
        SeenMapTutorial();
        PlayerPrefs.SetString("LastDaylyRewardDate", DateTime.Now.AddDays(-1).ToString());
        CollectedResourcesManager.Instance.CoinsCount = 300;
        OpenMap(() => DailyRewardMap());

        EngineHost.Run(1.3f);
        Assert.False(LiveModal.rootBody.activeSelf);
        EngineHost.Run(0.3f);
        Assert.True(LiveModal.rootBody.activeSelf, "the wallet's coins are no pending loot: the modal shows by itself");
        Assert.Equal(new[] { "5", "10" }, new[] { LiveModal.regularRewardText.text, LiveModal.bigRewardText.text });
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("LastDaylyRewardDate")).Date);

        EventSystem.Click(ModalButton("TakeButton").gameObject);
        EventSystem.Click(ModalButton("TakeButton").gameObject);
        EngineHost.Run(1.5f);
        Assert.Equal(5, CollectedResourcesManager.Instance.GemsCount);
        Assert.Equal(300, CollectedResourcesManager.Instance.CoinsCount);
        Assert.True(LiveModal.animator.IsTriggerSet("close"));
        Assert.Equal(new[] { "ShowDaily", "GetDaily" }, Amplitude.Instance.Events);

        Device(checkedIn);
        SceneManager.LoadScene("LevelSelector");
        EngineHost.Run(3f);
        Assert.Null(LiveModal);
    }

    // J7: the big reward plays an ad, then pays 10 gems.
    [Fact]
    public void DailyRewardAdPaysTenGems()
    {
        SeenMapTutorial();
        OpenMap(() => DailyRewardMap());
        EngineHost.Run(2f);

        EventSystem.Click(ModalButton("AdButton").gameObject);
        EngineHost.Run(1.5f);
        Assert.Equal(10, CollectedResourcesManager.Instance.GemsCount);
        Assert.DoesNotContain(LiveModal.allButtons, b => b.interactable);
        Assert.Equal(new[] { "ShowDaily", "Ad4", "Addaily" }, Amplitude.Instance.Events);
        Assert.Equal("af_content_view", AppsFlyer.Events.Single().Key);
    }

    // J7 rule: the modal shows on a new calendar day (or the first time), after the map tutorial only.
    [Theory]
    [InlineData(true, -1, true)]
    [InlineData(true, null, true)]
    [InlineData(true, 0, false)]
    [InlineData(false, -3, false)]
    public void DailyRewardShowsOnANewDayAfterTheMapTutorial(bool tutorialDone, int? lastShownDaysAgo, bool shows)
    {
        if (tutorialDone) SeenMapTutorial();
        if (lastShownDaysAgo is int days)
            PlayerPrefs.SetString("LastDaylyRewardDate", DateTime.Now.Date.AddDays(days).AddHours(days < 0 ? 23.99 : 0).ToString());
        OpenMap(() => DailyRewardMap());
        EngineHost.Run(2f);
        Assert.Equal(shows, LiveModal != null && LiveModal.rootBody.activeSelf);
    }

    // J7 rule: with loot pending the modal waits for the loot flight, then appears.
    [Fact]
    public void DailyRewardWaitsForPendingLootToLand()
    {
        SeenMapTutorial();
        CollectedResourcesManager.Instance.coinsToAdd = 40;
        OpenMap(() => DailyRewardMap());
        EngineHost.Run(3f);
        Assert.False(LiveModal.rootBody.activeSelf);

        GatesDone();
        Assert.True(EngineHost.RunUntil(() => LiveModal.rootBody.activeSelf, 5f));
        Assert.Equal(40, CollectedResourcesManager.Instance.CoinsCount);
    }

    static DragonReminderMessageSystem ReminderMap(params DragonReminderUnit[] reminders)
    {
        DragonReminderMessageSystem bubble = null;
        OpenMap(() =>
        {
            Sounds();
            Make<LevelSelectorSounds>();
            bubble = ReminderBubble(reminders);
        });
        return bubble;
    }

    static bool Shows(DragonReminderMessageSystem bubble, string text) =>
        bubble.rootObject.activeInHierarchy && bubble.textField.text == text;

    // J8: a rescued, unopened cage -> after the gates settle the bubble asks to open it; it opens
    // again after the player closes it and the map hides and shows the bubble.
    [Fact]
    public void ReminderBubbleAsksToOpenARescuedCage()
    {
        SeenMapTutorial();
        SaveCages(Cage(CageType.WARRIOR_FIREBALL));
        var bubble = ReminderMap(Remind(CageType.WARRIOR_FIREBALL, ReminderType.OPEN_CAGE, "GoSaveDragonsText"));

        GatesDone();
        EngineHost.Run(1.9f);
        Assert.False(bubble.rootObject.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(Shows(bubble, "Go save the dragons!"));

        EventSystem.Click(bubble.rootObject.transform.Find("Close").gameObject);
        EngineHost.Run(0.5f);
        Assert.False(bubble.rootObject.activeSelf);
        bubble.gameObject.SetActive(false);
        bubble.gameObject.SetActive(true);
        GatesDone();
        EngineHost.Run(2.1f);
        Assert.True(Shows(bubble, "Go save the dragons!"));
    }

    // J8 rule: smith done beats a cage to open; the first-listed cage to open wins; else the
    // cheapest upgrade of an opened dragon; nothing when the smith is not done and nothing else fits.
    [Theory]
    [InlineData("smith done", "smith")]
    [InlineData("smith busy", "open ice")]
    [InlineData("two cages", "open ice")]
    [InlineData("upgrades", "upgrade fire")]
    [InlineData("all upgraded", null)]
    public void ReminderPicksTheMostUrgentDragon(string saved, string expected)
    {
        SeenMapTutorial();
        PlayerPrefs.SetString("TimerCenter", DateTime.Now.AddMinutes(-30).ToString());
        PlayerPrefs.SetInt(CageType.WARRIOR_ICE.ToString(), saved == "all upgraded" ? 3 : 2);
        PlayerPrefs.SetInt(CageType.WARRIOR_FIREBALL.ToString(), saved == "all upgraded" ? 3 : 0);
        switch (saved)
        {
            case "smith done": SaveCages(Cage(CageType.WARRIOR_ICE), Cage(CageType.WARRIOR_STONE, onSmith: 1, timeToOpen: 600)); break;
            case "smith busy": SaveCages(Cage(CageType.WARRIOR_ICE), Cage(CageType.WARRIOR_STONE, onSmith: 1, timeToOpen: 7200)); break;
            case "two cages": SaveCages(Cage(CageType.WARRIOR_FIREBALL), Cage(CageType.WARRIOR_ICE)); break;
            default: SaveCages(Cage(CageType.WARRIOR_ICE, opened: 1), Cage(CageType.WARRIOR_FIREBALL, opened: 1)); break;
        }
        var bubble = ReminderMap(
            Remind(CageType.WARRIOR_ICE, ReminderType.OPEN_CAGE, "open ice"),
            Remind(CageType.WARRIOR_FIREBALL, ReminderType.OPEN_CAGE, "open fire"),
            Remind(CageType.WARRIOR_STONE, ReminderType.SMITH_OPENED_CAGE, "smith"),
            Remind(CageType.WARRIOR_ICE, ReminderType.MAKE_UPGRADE, "upgrade ice"),
            Remind(CageType.WARRIOR_FIREBALL, ReminderType.MAKE_UPGRADE, "upgrade fire"));

        GatesDone();
        EngineHost.Run(2.5f);
        Assert.Equal(expected != null, bubble.rootObject.activeSelf);
        if (expected != null) Assert.Equal(expected, bubble.textField.text);
    }

    // J8 rule: the bubble waits for the loot flight only when loot is pending (coins in the wallet are not).
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ReminderWaitsForTheLootFlightOnlyWhenLootIsPending(bool lootPending)
    {
        SeenMapTutorial();
        CollectedResourcesManager.Instance.CoinsCount = 500;
        if (lootPending) CollectedResourcesManager.Instance.gemsToAdd = 3;
        SaveCages(Cage(CageType.WARRIOR_ICE));
        var bubble = ReminderMap(Remind(CageType.WARRIOR_ICE, ReminderType.OPEN_CAGE, "open ice"));

        GatesDone();
        EngineHost.Run(2.5f);
        Assert.Equal(!lootPending, bubble.rootObject.activeSelf);

        Raise(typeof(CoinsFlyUI), "OnResourcesFinishedFly", 0);
        EngineHost.Run(2.5f);
        Assert.True(Shows(bubble, "open ice"));
    }

    int _rated;

    GameObject RateButton(bool checkRemindKey)
    {
        GameObject button = null;
        EngineHost.Build(() =>
        {
            var rate = Ui<RateUsCallOnClick>("RateButton");
            rate.isCheckPlayerPrefsKey = checkRemindKey;
            rate.OnRate.AddListener(() => _rated++);
            button = rate.gameObject;
        });
        return button;
    }

    static int Prompts => Amplitude.Instance.Events.Count(e => e == "showRate");

    // J16: the prompt asks once; "rate" is kept, and the next buttons go on without asking.
    [Fact]
    public void RatePromptAnswerIsKeptAndNotAskedAgain()
    {
        MobileNativeRateUs.Answer = MNDialogResult.RATED;
        EventSystem.Click(RateButton(false));
        Assert.Equal(0, _rated);
        EngineHost.Run(0.1f);
        Assert.Equal((1, 1, 1), (Prompts, _rated, PlayerPrefs.GetInt("RateUsComplete")));

        EventSystem.Click(RateButton(false));
        EventSystem.Click(RateButton(true));
        EngineHost.Run(0.1f);
        Assert.Equal((1, 3), (Prompts, _rated));
    }

    // J16 rule: "decline" stops the prompts as "rate" does; after "later" the reminding buttons
    // ask again; before any "later" they go on without asking.
    [Theory]
    [InlineData(MNDialogResult.DECLINED, 1, 1)]
    [InlineData(MNDialogResult.REMIND, 0, 3)]
    public void RatePromptLaterRemindsDeclineStops(MNDialogResult answer, int complete, int prompts)
    {
        EventSystem.Click(RateButton(true));
        EngineHost.Run(0.1f);
        Assert.Equal((0, 1), (Prompts, _rated));

        MobileNativeRateUs.Answer = answer;
        EventSystem.Click(RateButton(false));
        EngineHost.Run(0.1f);
        Assert.Equal(complete, PlayerPrefs.GetInt("RateUsComplete"));
        Assert.Equal(1 - complete, PlayerPrefs.GetInt("RemindToRateLater"));

        for (var i = 0; i < 2; i++) { EventSystem.Click(RateButton(true)); EngineHost.Run(0.1f); }
        Assert.Equal((prompts, 4), (Prompts, _rated));
    }

    // A cage on the smith whose timer ends at the next given time of day (10 min on at least).
    static DateTime SmithEndsAt(string timeOfDay)
    {
        var end = DateTime.Today + TimeSpan.Parse(timeOfDay);
        if (end < DateTime.Now.AddMinutes(10)) end = end.AddDays(1);
        PlayerPrefs.SetString("TimerCenter", DateTime.Now.AddMinutes(-1).ToString());
        SaveCages(Cage(CageType.WARRIOR_ICE, opened: 1), Cage(CageType.WARRIOR_STONE, onSmith: 1, timeToOpen: (int)(end - DateTime.Now).TotalSeconds + 60));
        OpenMap(() => Make<LocalNotificationManager>());
        return end;
    }

    static void AssertAt(DateTime expected, DateTime actual) =>
        Assert.True(Math.Abs((expected - actual).TotalSeconds) < 5, "expected " + expected + ", scheduled " + actual);

    // J17: on pause, the smith's finish and ten later reminders are scheduled; on resume, cancelled.
    [Fact]
    public void PauseSchedulesSmithTimerNotificationsResumeCancels()
    {
        var end = SmithEndsAt("14:00");
        EngineHost.Broadcast("OnApplicationPause", true);

        var scheduled = NotificationManager.Scheduled;
        var offsets = new[] { 0, 0.25, 2, 5, 8, 14, 21, 27, 30, 40, 50 };
        Assert.Equal(offsets.Length, scheduled.Count);
        for (var i = 0; i < offsets.Length; i++) AssertAt(end.AddDays(offsets[i]), scheduled[i].FireAt);
        Assert.All(scheduled, n => Assert.Equal(("Dragon Hit", "The smith has opened a cage: come and meet your dragon!"), (n.Title, n.Message)));

        EngineHost.Broadcast("OnApplicationPause", false);
        Assert.Empty(scheduled);
    }

    // J17 rule: a notification falling outside 09:00-21:00 moves to the next 09:00.
    [Theory]
    [InlineData("23:30", 1, "09:00", 1, "09:00")]
    [InlineData("07:15", 0, "09:00", 0, "13:15")]
    [InlineData("21:00", 0, "21:00", 1, "09:00")]
    public void NotificationsKeepOutOfTheNight(string smithEnd, int firstDay, string firstAt, int secondDay, string secondAt)
    {
        var end = SmithEndsAt(smithEnd);
        EngineHost.Broadcast("OnApplicationPause", true);

        var scheduled = NotificationManager.Scheduled;
        AssertAt(end.Date.AddDays(firstDay) + TimeSpan.Parse(firstAt), scheduled[0].FireAt);
        AssertAt(end.Date.AddDays(secondDay) + TimeSpan.Parse(secondAt), scheduled[1].FireAt);
    }

    static void ResetFromTheMap()
    {
        foreach (var key in new[] { "TutorLevelComplete", "TutorFeatureLevelComplete", "TutorFullMountainSavePrincesseComplete", "Level1:3", "Chapter2" })
            PlayerPrefs.SetInt(key, 1);
        CollectedResourcesManager.Instance.CoinsCount = 900;
        BuildList(("Splash", () => Make<SplashScreenLoadder>()), ("Preloader", () => Make<PreloaderScene>()), ("FirstTutorialLevel", null),
            ("LevelSelector", () => { var reset = Make<GameResetButton>(); ButtonTo("ResetButton", null, reset, "ResetGame"); }));
        SceneManager.LoadScene("LevelSelector");
        EngineHost.Step();
        EventSystem.Click(GameObject.Find("ResetButton"));
    }

    // J18: reset wipes the saved progress and starts the game over from its first scene.
    [Fact]
    public void ResetProgressStartsTheGameOver()
    {
        ResetFromTheMap();
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Splash", 0.1f));
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "FirstTutorialLevel", 10f));
        Assert.Equal(0, CollectedResourcesManager.Instance.CoinsCount);
        Assert.False(LevelsManager.Instance.IsLevelUnlocked(1, 3));
        Assert.False(ChaptersManager.Instance.IsChapterUnlocked(2));
    }

    // J18: loot waiting for the map is progress too.
    [Fact]
    public void ResetDropsPendingCagesAndMedals()
    {
        CollectedResourcesManager.Instance.cagesToAdd.Add(CageType.WARRIOR_ICE);
        CollectedResourcesManager.Instance.medalsToAdd.Add(2);
        ResetFromTheMap();
        Assert.Equal(0, CollectedResourcesManager.Instance.CagesCount);
        Assert.Equal(0, CollectedResourcesManager.Instance.medalsToAdd.Count);
    }

    // A level with its analytics, the player dragon, and the landing pedestal at x = 10.
    static void Level(string name)
    {
        BuildList((name, () =>
        {
            Make<AnalyticsOnSceneStart>();
            Make<AnalyticsDeathCounterForLevel>();
            foreach (var end in new[] { Make<AnalyticsOnPedestalLand>().gameObject, Make<AppsFlyerEventOnLevelEnd>().gameObject })
            {
                end.transform.position = new Vector3(10, 0, 0);
                end.AddComponent<BoxCollider2D>().isTrigger = true;
            }
            var player = Make<Character>("Player");
            player.tag = "Player";
            player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.gameObject.AddComponent<BoxCollider2D>();
            player.animationController = Make<CharacterAnimationController>("Dragon", player.transform);
            player.animationController.gameObject.AddComponent<Animator>();
            player.fireballShooter = player.iceballShooter = player.shield = player.flame = new GameObject("Abilities");
        }));
        SceneManager.LoadScene(name);
        EngineHost.Run(0.1f);
    }

    static void DieAndRestart(string level)
    {
        Character.Instance.gameObject.SendMessage("TakeDamage");
        EngineHost.Run(0.5f);
        TimeManager.RefreshTimeScale(); // as GameMenuBehavior's restart does, then it reloads the level
        SceneManager.LoadScene(level);
        EngineHost.Run(0.1f);
    }

    static void Land()
    {
        Character.Instance.transform.position = new Vector3(10, 0, 0);
        EngineHost.Run(0.1f);
    }

    // J19: a tutorial run with a death and a restart leaves its start, finish and death count in
    // Amplitude, and the tutorial's completion in AppsFlyer.
    [Fact]
    public void AnalyticsTrailOfATutorialRun()
    {
        Level("FirstTutorialLevel");
        DieAndRestart("FirstTutorialLevel");
        Land();

        Assert.Equal(new[] { "Start(tutor)", "Start(tutor)", "Finish(tutor)", "(1)death(tutor)finish" }, Amplitude.Instance.Events);
        var tracked = AppsFlyer.Events.Single();
        Assert.Equal(("af_tutorial_completion", "true"), (tracked.Key, tracked.Value["af_success"]));
        Assert.Equal(1, PlayerPrefs.GetInt("AppsFlyerFullTutorialCompleteEventSent"));
    }

    // J19 rule: deaths are counted per level and reset once sent (on quit or at the finish); the
    // AppsFlyer completion goes once per install.
    [Fact]
    public void AnalyticsDeathCountResetsOnceSentAndAppsFlyerSendsOnce()
    {
        PlayerPrefs.SetInt("AppsFlyerFullTutorialCompleteEventSent", 1);
        Level("level_A1.1");
        DieAndRestart("level_A1.1");
        EngineHost.Broadcast("OnApplicationQuit");
        Land();

        Assert.Equal(new[] { "Start(level_A1.1)", "Start(level_A1.1)", "(1)death(level_A1.1)quit", "Finish(level_A1.1)", "(0)death(level_A1.1)finish" },
            Amplitude.Instance.Events);
        Assert.Empty(AppsFlyer.Events);
    }

    // J20: a map button's click sound is looked up by name in the MusicManager asset and played on
    // a temporary source in its mixer group, which is gone once the clip ends.
    [Fact]
    public void ButtonClickPlaysItsNamedClipOnATemporarySource()
    {
        AudioClip click = null;
        AudioMixerGroup ui = null;
        OpenMap(() =>
        {
            var loader = Sounds();
            click = NamedClip(loader, "click", 0.4f);
            ui = NamedGroup(loader, "UI");
            var sounds = Make<LevelSelectorSounds>();
            sounds.transform.position = new Vector3(1, 2, 0);
            sounds.buttonSound.fieldName = "click";
            sounds.audioGroupMixer.fieldName = "UI";
            Ui<LevelSectroButtonSound>("PlayButton");
        });

        EventSystem.Click(GameObject.Find("PlayButton"));
        var source = TempSources().Single();
        Assert.Equal((click, ui, new Vector3(1, 2, 0)), (source.clip, source.outputAudioMixerGroup, source.transform.position));
        Assert.True(source.isPlaying);
        EngineHost.Run(0.5f);
        Assert.Empty(TempSources());
    }

    // J20 rule: the next scene's sounds come from that scene's loader, even when a sound is looked
    // up before the loader wakes.
    [Fact]
    public void NextSceneLooksSoundsUpInItsOwnLoader()
    {
        AudioClip mapModal = null;
        BuildList(("level_A1.1", () => NamedClip(Sounds(), "modal")), ("LevelSelector", () =>
        {
            var modal = Make<GetMedalsToOpenGatesModal>();
            modal.gameObject.AddComponent<Animator>();
            modal.modalSound.fieldName = "modal";
            mapModal = NamedClip(Sounds(), "modal");
        }));
        SceneManager.LoadScene("level_A1.1");
        EngineHost.Step();
        SceneManager.LoadScene("LevelSelector");
        EngineHost.Step();

        Assert.Same(mapModal, TempSources().Single().clip);
    }

    // J20 rule: coins play every clip of their list in turn, the last one too, then start over.
    [Fact]
    public void CoinsPlayEachClipOfTheirListInTurn()
    {
        AudioClip[] clips = null;
        BuildList(("level_A1.1", () =>
        {
            var loader = Sounds();
            clips = new[] { "coin1", "coin2", "coin3" }.Select(n => NamedClip(loader, n, 5f)).ToArray();
            NamedGroup(loader, "coins");
            for (var i = 1; i <= 4; i++)
            {
                var coin = Make<CoinCollectable>("Coin" + i);
                coin.transform.position = new Vector3(3 * i, 0, 0);
                coin.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
                coin.CoinsClips = new[] { "coin1", "coin2", "coin3" }.Select(n => new AudioAttributeClass { fieldName = n }).ToArray();
                coin.CoinsGroupMixer.fieldName = "coins";
            }
            var player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.AddComponent<CircleCollider2D>();
        }));
        SceneManager.LoadScene("level_A1.1");
        EngineHost.Step();
        for (var i = 1; i <= 4; i++)
        {
            GameObject.Find("Player").transform.position = new Vector3(3 * i, 0, 0);
            EngineHost.Run(0.1f);
        }

        Assert.Equal(4, Collectable.CoinsColleceted);
        Assert.Equal(new[] { clips[0], clips[1], clips[2], clips[0] }, TempSources().Select(s => s.clip));
    }
}
