// J3-J6 and J13 on the map (LevelSelector): pick and play a level, levels and chapters unlock, medals and
// the gate wheel, the level's loot banked and flown, the mountain badge, the fire-wave unlock.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests : GameTest
{
    MapScene map;

    static CollectedResourcesManager Loot => CollectedResourcesManager.Instance;

    // Progress as the Preloader seeds it.
    static void Progress()
    {
        ChaptersManager.Instance.LockChapters();
        LevelsManager.Instance.LockLevels();
    }

    void Scenes(params (string name, Action build)[] levels)
    {
        Progress();
        BuildList(new[] { ("LevelSelector", (Action)(() => { Sounds(); map = MapScene.Build(); })) }.Concat(levels).ToArray());
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Step();
    }

    void OpenMap(params (string name, Action build)[] levels)
    {
        Scenes(levels);
        Load("LevelSelector");
    }

    static void SaveMedals(int count)
    {
        for (var i = 0; i < count; i++) PlayerPrefs.SetInt("GatesGear:Chapter1" + i, i);
        PlayerPrefs.SetInt("MedalsCount:Chapter1", count);
    }

    // The rescued cages as the level and the smith keep them: saved ones, of which some are opened.
    static void SaveCages(int saved, int opened)
    {
        var cages = Enumerable.Range(0, saved).Select(i => new DragonCageInfo { cageType = CageType.WARRIOR_FIREBALL, isSaved = 1, isOpened = i < opened ? 1 : 0, indexInLevel = i }).ToList();
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(new Dictionary<string, List<DragonCageInfo>> { { "level_A1.1", cages } }, false));
    }

    // A finger circling the gate wheel, a frame between moves.
    static void TurnWheel(TestingRotation wheel, int moves)
    {
        var center = (Vector2)Camera.main.WorldToScreenPoint(wheel.transform.position);
        Vector2 At(int k) => center + 100f * new Vector2(Mathf.Cos(k * 0.3f), Mathf.Sin(k * 0.3f));
        EventSystem.PointerDown(wheel.gameObject, At(0));
        for (var k = 1; k <= moves && wheel.gameObject.activeInHierarchy; k++)
        {
            EventSystem.PointerMove(At(k));
            EngineHost.Step();
        }
        EventSystem.PointerUp(wheel.gameObject, At(moves));
    }

    // J3: pick a level on the map, read its missions and a mission's info, play: the level scene loads.
    [Fact]
    public void PickALevelReadItsMissionsAndPlayIt()
    {
        PlayerPrefs.SetInt("level_A1.1IsMonkeyKillingCompleted", 1);
        OpenMap(("level_A1.1", null));
        var level = map.Level(1, 1);
        level.missions.countUndamaged = false;

        EventSystem.Click(level.gameObject);
        var panel = map.missions;
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("1-1", panel.levelName.text);
        Assert.True(panel.saveAllMission.gameObject.activeSelf);
        Assert.False(panel.stayUntouchedMission.gameObject.activeSelf);
        Assert.True(panel.killAllMission.missionCompleted.activeSelf);
        Assert.False(panel.killAllMission.infoButton.activeSelf);
        Assert.False(panel.saveAllMission.missionCompleted.activeSelf);

        EventSystem.Click(panel.saveAllMission.infoButton);
        Assert.True(map.info.gameObject.activeSelf);
        Assert.Equal("Go save the dragons!", map.info.missionInfo.text);

        EventSystem.Click(map.play.gameObject);
        Assert.Equal("level_A1.1", LevelSettings.Instance.levelNameToLoad);
        Assert.Equal("1-1", LevelSettings.Instance.levelName);
        Assert.Equal("Chapter1.Level1.Name", LevelSettings.Instance.levelNameLocalizationKey);
        Assert.Same(level.missions, LevelSettings.Instance.mission);
        Assert.True(map.transition.GetComponent<Animator>().IsTriggerSet("Out"));
        EngineHost.Run(MapScene.TransitionOut - 0.1f);
        Assert.Equal("LevelSelector", ActiveScene);
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "level_A1.1", 0.5f));
    }

    // J3/J4 rule: the map shows the buttons of unlocked levels and the gates of unlocked chapters only.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheMapShowsOnlyUnlockedLevelsAndChapters(bool chapterTwo)
    {
        Progress();
        LevelsManager.Instance.UnlockLevel(1, 2, 3);
        if (chapterTwo) ChaptersManager.Instance.UnlockChapter();
        OpenMap();

        Assert.True(map.Level(1, 1).gameObject.activeSelf);
        Assert.True(map.Level(1, 2).gameObject.activeSelf);
        Assert.False(map.Level(1, 3).gameObject.activeSelf);
        Assert.Equal(chapterTwo, map.Level(2, 1).gameObject.activeSelf);
        Assert.False(map.Level(2, 2).gameObject.activeSelf);
        Assert.True(map.gates[0].gameObject.activeSelf);
        Assert.Equal(chapterTwo, map.gates[1].gameObject.activeSelf);
        Assert.Equal(!chapterTwo, map.Fog(1).gameObject.activeSelf);
    }

    // J4: landing on the pedestal of level 1.2 unlocks level 1.3, whose button the map then shows.
    [Fact]
    public void FinishingALevelShowsTheNextLevelOnTheMap()
    {
        Scenes(("level_A1.2", () =>
        {
            Sounds();
            var player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.AddComponent<BoxCollider2D>();
            var dragon = player.AddComponent<Character>();
            dragon.animationController = Make<CharacterAnimationController>("Animation", player.transform);
            dragon.animationController.gameObject.AddComponent<Animator>();
            dragon.fireballShooter = new GameObject("Fireball");
            dragon.iceballShooter = new GameObject("Iceball");
            dragon.shield = new GameObject("Shield");
            dragon.flame = new GameObject("Flame");
            var pedestal = Make<LevelEndTriggerAnimation>("Pedestal");
            pedestal.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            pedestal.target = new GameObject("Target").transform;
            pedestal.cameraStopTrigger = Make<TriggerObject>("CameraStop");
            pedestal.cameraStopTrigger.transform.position = new Vector3(50, 0, 0);
            pedestal.collectablesManagerForLevelEnd = Make<CollectablesManagerForLevelEnd>();
        }));
        Load("level_A1.2");
        EngineHost.Run(0.1f);
        Assert.True(LevelsManager.Instance.IsLevelUnlocked(1, 3));

        Load("LevelSelector");
        Assert.True(map.Level(1, 3).gameObject.activeSelf);
    }

    // J5: the medals won in a level fly to the chapter's gates; each gear keeps its medal's type on a later visit.
    // J5 (mend): the skip button pressed while the medals fly shows every gear at once with its medal's type,
    // and the loot flight follows once.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MedalsFlyToTheGatesAndKeepTheirType(bool skip)
    {
        LevelSettings.Instance.levelNameToLoad = "level_A1.1";
        PlayerPrefs.SetInt("level_A1.1IsUndamagedCompleted", 1);
        PlayerPrefs.SetInt("level_A1.1IsResqueDragonsCompleted", 1);
        Loot.medalsToAdd.Add(2);
        Loot.medalsToAdd.Add(0);
        var attached = 0;
        GatesUI.OnAllMedalsAttached += () => attached++;
        OpenMap();
        var flags = map.Level(1, 1);
        Assert.False(flags.stayUntouchedFlag.flagOn.activeSelf);
        void Shown()
        {
            Assert.Equal(new[] { map.medals[2], map.medals[0] }, new[] { map.Gear(1, 0).sprite, map.Gear(1, 1).sprite });
            Assert.True(map.Gear(1, 0).enabled && map.Gear(1, 1).enabled);
            Assert.False(map.Gear(1, 2).gameObject.activeSelf);
            Assert.Equal(2, map.Counter(1));
        }

        map.transition.TransitionInFinished(); // the In clip's event
        if (skip)
        {
            EngineHost.Step(); // the first medal is on its way
            Make<ButtonToScipButtonToScipMedals>().SkipClick(); // as the skip button's onClick
            Shown();
            Assert.Equal(1, attached);
        }
        Assert.True(EngineHost.RunUntil(() => flags.stayUntouchedFlag.flagOn.activeSelf && flags.saveAllFlag.flagOn.activeSelf, 1f));
        Assert.False(flags.killAllFlag.flagOn.activeSelf);
        EngineHost.Run(1.5f);
        Shown();
        Assert.Equal(1, attached);
        Assert.Equal(0, Loot.medalsToAdd.Count);

        Load("LevelSelector");
        Shown();
    }

    // J5 and J4: with every medal in, turning the gate wheel opens the gates, the next chapter, its gates and first level.
    // J5 (mend): the saved gears show on opening the map, also with every medal in.
    [Theory]
    [InlineData(MapScene.Gears, true)]
    [InlineData(MapScene.Gears - 1, false)]
    public void TheGateWheelOpensTheNextChapterOnlyWithEveryMedalIn(int medals, bool opens)
    {
        SaveMedals(medals);
        OpenMap();
        map.transition.TransitionInFinished(); // the In clip's event
        Assert.Equal(medals, map.Counter(1));
        Assert.True(map.Gear(1, medals - 1).gameObject.activeSelf && map.Gear(1, medals - 1).enabled);

        EventSystem.Click(map.Zoom(1));
        Assert.True(EngineHost.RunUntil(() => map.Wheel(1).gameObject.activeInHierarchy, 2f));
        EngineHost.Step();
        TurnWheel(map.Wheel(1), 40);

        Assert.Equal(opens, ChaptersManager.Instance.IsChapterUnlocked(2));
        Assert.Equal(opens, map.gates[0].IsGatesOpened);
        Assert.Equal(!opens, map.Wheel(1).gameObject.activeSelf);
        Assert.Equal(opens, map.Fog(1).IsTriggerSet("out"));
        Assert.Equal(opens, map.gates[1].gameObject.activeSelf);
        Assert.Equal(opens, map.Level(2, 1).gameObject.activeSelf);
        Assert.False(map.Level(2, 2).gameObject.activeSelf);
        Assert.Equal(opens, Amplitude.Instance.Events.Contains("G1"));
    }

    // J6: the level's loot is banked when the map opens, then coins, gems and the cage fly to their counters.
    [Fact]
    public void LevelLootIsBankedAndFliesToItsCounters()
    {
        Loot.CoinsCount = 100;
        Loot.GemsCount = 5;
        Loot.coinsToAdd = 40;
        Loot.gemsToAdd = 3;
        Loot.cagesToAdd.Add(CageType.WARRIOR_FIREBALL);
        SaveCages(2, 0);
        OpenMap();
        Assert.Equal((140, 8, 0, 0, 0), (Loot.CoinsCount, Loot.GemsCount, Loot.coinsToAdd, Loot.gemsToAdd, Loot.CagesCount));
        Assert.Equal("1", map.badge.counter.text);

        map.transition.TransitionInFinished(); // the In clip's event: no medals, so the loot flies
        var fly = map.loot;
        Assert.True(fly.coinsAndGemsFlyParent.gameObject.activeSelf);
        Assert.Equal(("40", "3"), (fly.coinsCount.text, fly.gemsCount.text));
        Assert.True(EngineHost.RunUntil(() => !fly.coinsAndGemsFlyParent.gameObject.activeSelf, 3f));
        Assert.Equal(fly.gemsTargetObject.position, fly.gemsFlyObject.position);
        Assert.True(EngineHost.RunUntil(() => fly.cageFlyParent.gameObject.activeSelf, 2f));
        var cage = fly.cageParentObject.GetChild(0);
        Assert.True(EngineHost.RunUntil(() => !fly.cageFlyParent.gameObject.activeSelf, 3f));
        Assert.Equal(fly.cageTargetObject.position, cage.position);
        Assert.Equal("2", map.badge.counter.text);
        Assert.True(map.badge.animator.IsTriggerSet("update"));
        Assert.Equal(140, Loot.CoinsCount);
    }

    // J6 with the gates already full on arrival, opened with the next chapter, or every chapter's gates
    // opened (mends): the current chapter's gates make the level's loot fly, once.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void LootFliesOnceWhenTheGatesAreAlreadyFull(int opened)
    {
        SaveMedals(MapScene.Gears);
        for (var c = 1; c <= opened; c++) PlayerPrefs.SetInt("Gates:Chapter" + c, 1);
        if (opened > 0) PlayerPrefs.SetInt("Chapter2", 1);
        Loot.coinsToAdd = 40;
        var finished = 0;
        CoinsFlyUI.OnResourcesFinishedFly += n => finished++;
        OpenMap();
        map.transition.TransitionInFinished(); // the In clip's event
        Assert.True(EngineHost.RunUntil(() => finished > 0, 5f));
        EngineHost.Run(3f);
        Assert.Equal(1, finished);
    }

    // J6 rule: leaving for the mountain mid-flight stops the flight; the loot stays banked once.
    [Fact]
    public void LeavingForTheMountainMidFlightKeepsTheLootBankedOnce()
    {
        Loot.CoinsCount = 100;
        Loot.coinsToAdd = 40;
        OpenMap();
        map.transition.TransitionInFinished(); // the In clip's event
        EngineHost.Run(0.2f);
        EventSystem.Click(map.mountain.gameObject);
        Assert.False(map.loot.coinsAndGemsFlyParent.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => map.homeHill.activeSelf, 1f));

        Load("LevelSelector");
        Assert.Equal(140, Loot.CoinsCount);
    }

    // J6: the mountain badge counts the rescued cages still closed, again when the level selector reopens.
    [Fact]
    public void MountainBadgeRecountsWhenTheLevelSelectorOpens()
    {
        SaveCages(2, 0);
        OpenMap();
        Assert.Equal("2", map.badge.counter.text);

        EventSystem.Click(map.mountain.gameObject);
        Assert.True(EngineHost.RunUntil(() => map.homeHill.activeSelf, 1f));
        SaveCages(2, 1); // the smith opened one in the mountain
        EventSystem.Click(map.back.gameObject);
        Assert.True(EngineHost.RunUntil(() => map.levelSelector.activeSelf, 1f));
        Assert.Equal("1", map.badge.counter.text);
    }

    // J13: the fire-wave unlock takes its price and plays level 2 with one fire-wave charge; too few coins do nothing.
    [Theory]
    [InlineData(300, true)]
    [InlineData(299, false)]
    public void UnlockingTheFireWavePlaysLevelTwo(int coins, bool unlocks)
    {
        Loot.CoinsCount = coins;
        BoosterManager levelBoosters = null;
        OpenMap(("level_A1.2", () => levelBoosters = Make<BoosterManager>()));
        map.boosterPanel.gameObject.SetActive(true); // the map shows the panel
        EngineHost.Step();
        Assert.Equal("300", map.boosterPanel.boosterCost.text);

        EventSystem.Click(map.unlockBooster.gameObject);
        EngineHost.Run(1.5f);
        Assert.Equal(unlocks ? 0 : coins, Loot.CoinsCount);
        Assert.Equal(unlocks ? 1 : 0, PlayerPrefs.GetInt("FireWaveUnlocked"));
        Assert.Equal(unlocks ? "level_A1.2" : "LevelSelector", ActiveScene);
        if (unlocks) Assert.Equal(1, levelBoosters.FireWaveCharges);
    }
}
