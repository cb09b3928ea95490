// J2 intro movie, J14 chest and portals screen, J15 wheel minigame; and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChestAndWheelTests : ChestSceneTest
{
    static CollectedResourcesManager Wallet => CollectedResourcesManager.Instance;
    static List<string> Events => Amplitude.Instance.Events;
    static BarabanSegment.SegmentType Coins => BarabanSegment.SegmentType.COINS;

    IntroMovie _intro;
    Animator _movie;
    int _nextLoads;

    void OpenIntro()
    {
        BuildList(("Intro", () =>
        {
            _intro = Ui<IntroMovie>("IntroMovie");
            _intro.skipButton = Btn("Skip", _intro.transform, _intro.OnButtonClick, false).GetComponent<Button>();
            _movie = Make<Animator>("Movie");
            _movie.AddBehaviour("intro", ScriptableObject.CreateInstance<IntroMovieAnimationListener>());
            _movie.Play("intro");
        }), ("Preloader", null));
        SceneManager.sceneLoaded += (scene, mode) => _nextLoads += scene.name == "Preloader" ? 1 : 0;
        SceneManager.LoadScene(0);
        EngineHost.Step();
    }

    [Fact] // J2: one tap on a new scene's movie is no double tap; skip shows after 1 s; the movie's end plus a skip load the next scene once
    public void IntroEndOrSkipLoadsTheNextSceneOnce()
    {
        PlayerPrefs.SetInt("GameStartedNotFirstTime", 1); // a returning player may skip with a double tap
        OpenIntro();
        Click(_intro.gameObject);
        Click(_intro.gameObject);
        SceneManager.LoadScene("Intro");
        EngineHost.Step();
        Click(_intro.gameObject);
        EngineHost.Step();
        Assert.Equal("Intro", ActiveScene);
        EngineHost.Run(.5f);
        Assert.False(_intro.skipButton.gameObject.activeSelf);
        EngineHost.Run(.6f);
        Assert.True(_intro.skipButton.gameObject.activeSelf);

        _movie.Play("end");
        EngineHost.Step();
        Click(_intro.skipButton.gameObject);
        EngineHost.Run(.5f);
        Assert.Equal(("Preloader", 1), (ActiveScene, _nextLoads));
    }

    [Fact] // J14: new keys fly into the chest; the open portal takes coins and loads its level
    public void KeysFlyIntoTheChestAndTheOpenPortalTakesCoinsToEnter()
    {
        PlayerPrefs.SetInt("KeysCollectedInLevelSurvive1", 2);
        Wallet.keysToAdd = 2;
        Wallet.CoinsCount = 500;
        OpenChestScreen();

        Assert.True(Screen.keysCountersPanel.activeSelf);
        Assert.Equal(("6", "0"), (Screen.totalKeysToGetText.text, Screen.totalKeysGatheredText.text));
        Assert.True(EngineHost.RunUntil(() => !Screen.keysFlyer.flyingBody.gameObject.activeSelf, 3f));
        Assert.Equal("2", Screen.totalKeysGatheredText.text);
        Assert.Equal(0, Wallet.keysToAdd);
        Assert.Equal(2, Screen.chest.locks.Count(l => !l.activeSelf));
        Assert.Equal(1, Screen.chest.animator.TriggerSetCount("lockOff"));
        Assert.False(Screen.chest.animator.IsTriggerSet("open"));

        var first = Portals[0];
        Assert.Equal("360", first.startLevelPriceText[0].text);
        Assert.StartsWith("00:29:", first.timer.timerText.text);
        Assert.False(Portals[1].startLevelButton.activeSelf);

        Click(first.startLevelButton);
        Assert.Equal(140, Wallet.CoinsCount);
        Assert.False(first.startLevelButton.activeSelf);
        Assert.Contains("playportals", Events);
        EngineHost.Run(.9f);
        Assert.Equal("ChestPortalMenu", ActiveScene);
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Survive1", 1f));
    }

    [Fact] // J14 mend: all keys -> chest opens, reward cage saved beside other levels' cages
    public void AllKeysOpenTheChestAndSaveTheRewardCageBesideOtherLevelsCages()
    {
        var saved = new Dictionary<string, List<DragonCageInfo>>
            { ["level_A1.1"] = new List<DragonCageInfo> { new DragonCageInfo { cageType = CageType.WARRIOR_STONE, isSaved = 1 } } };
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(saved, false));
        PlayerPrefs.SetInt("KeysCollectedInLevelSurvive1", 3);
        PlayerPrefs.SetInt("KeysCollectedInLevelSurvive2", 3);
        Wallet.keysToAdd = 1;
        OpenChestScreen();
        Assert.True(EngineHost.RunUntil(() => Screen.chest.animator.IsTriggerSet("open"), 3f));

        Assert.All(Screen.chest.locks, l => Assert.False(l.activeSelf));
        var cages = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));
        Assert.Equal(CageType.WARRIOR_STONE, Assert.Single(cages["level_A1.1"]).cageType);
        var reward = Assert.Single(cages["ChestPortalsLevel"]);
        Assert.Equal((CageType.MASTER_HEART_2, 1), (reward.cageType, reward.isSaved));
        Assert.Equal(new[] { CageType.MASTER_HEART_2 }, Wallet.cagesToAdd.GetListValues());
        Assert.Equal(1, PlayerPrefs.GetInt("AllKeysCollected"));
    }

    [Fact] // J14: each portal's window starts when the windows before it have run (mend: starts saved in the invariant culture, so a later session under another culture reads them)
    public void PortalWindowsAreChainedOneAfterAnother()
    {
        PlayerPrefs.SetInt("ChestFallAnimationIsShown", 1);
        CultureInfo.CurrentCulture = new CultureInfo("en-US"); // the session that saves the starts
        OpenChestScreen(3);
        var starts = Portals.Select(p => DateTime.Parse(PlayerPrefs.GetString("PortalTimerStartedTime" + p.name), CultureInfo.InvariantCulture)).ToArray();
        Assert.Equal(1800, (starts[1] - starts[0]).TotalSeconds, 1.0);
        Assert.Equal(3600, (starts[2] - starts[0]).TotalSeconds, 1.0);

        CultureInfo.CurrentCulture = new CultureInfo("th-TH"); // the device's culture changed: a later session reads them
        SceneManager.LoadScene("ChestPortalMenu");
        EngineHost.Step();
        Assert.StartsWith("00:29:", Portals[0].timer.timerText.text);
    }

    [Fact] // J14: the open window runs out (wall clock): it closes, the next portal opens
    public void WhenTheOpenWindowRunsOutTheNextPortalOpens()
    {
        PlayerPrefs.SetInt("ChestFallAnimationIsShown", 1);
        while (DateTime.UtcNow.Millisecond > 500) System.Threading.Thread.Sleep(10);
        SaveStart("PortalTimerStartedTime", "Portal1", 1799);
        SaveStart("PortalTimerStartedTime", "Portal2", -1);
        OpenChestScreen();
        Assert.True(Portals[0].startLevelButton.activeSelf);

        for (var i = 0; i < 30 && !Portals[1].startLevelButton.activeSelf; i++)
        {
            System.Threading.Thread.Sleep(100);
            EngineHost.Run(.1f);
        }
        Assert.True(Portals[1].startLevelButton.activeSelf);
        Assert.False(Portals[0].startLevelButton.activeSelf);
        Assert.True(Portals[0].crystalPanel.crystalPanel.activeSelf);
    }

    [Theory] // J14: back after a window: the next portal is open, the closed one reopens for gems (mend: a second entry while the level loads takes no coins)
    [InlineData(400)]
    [InlineData(760)]
    public void AClosedPortalReopensForGemsAndThenTakesCoins(int coins)
    {
        PlayerPrefs.SetInt("ChestFallAnimationIsShown", 1);
        SaveStart("PortalTimerStartedTime", "Portal1", 1900);
        SaveStart("PortalTimerStartedTime", "Portal2", 100);
        Wallet.GemsCount = 10;
        Wallet.CoinsCount = coins;
        OpenChestScreen();

        var closed = Portals[0];
        Assert.True(Portals[1].startLevelButton.activeSelf);
        Assert.True(closed.animator.IsTriggerSet("off"));
        var buy = closed.crystalPanel.crystalPanel;
        Assert.True(buy.activeSelf);
        Assert.Equal("20", closed.crystalPanel.crystalPriceText[0].text);

        Click(buy);
        Assert.True(InApp.gemsBuyPanel.gameObject.activeSelf);
        Assert.Equal(10, Wallet.GemsCount);
        Wallet.GemsCount = 20;
        Click(buy);
        Assert.Equal(0, Wallet.GemsCount);
        Assert.False(buy.activeSelf);
        Assert.StartsWith("00:29:", closed.crystalPanel.timer.timerText.text);

        Click(closed.crystalPanel.timerPanel);
        Assert.Equal(coins - 360, Wallet.CoinsCount);
        Click(Portals[1].startLevelButton); // the open portal tapped while the first entry loads
        Assert.Equal(coins - 360, Wallet.CoinsCount);
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Survive1", 2f));
    }

    [Theory] // J14: after the chest falls, the free portal enters for nothing, once, with no timers (mend: a chest animator without the fall's exit event opens it at once, no error)
    [InlineData(true)]
    [InlineData(false)]
    public void TheFreePortalEntersForNothingOnce(bool fallEvent)
    {
        OpenChestScreen(firstFree: true, fallEvent: fallEvent);
        var free = Portals[0].startLevelForFreeButton;
        Assert.Equal(1, Screen.chest.animator.TriggerSetCount("fall"));
        Assert.Equal(!fallEvent, free.activeSelf);
        Screen.chest.animator.Play("fall");
        EngineHost.Step();
        Screen.chest.animator.Play("Idle"); // the fall clip ends
        EngineHost.Step();
        Assert.True(free.activeSelf);
        Assert.True(free.GetComponent<Animator>().IsTriggerSet("attractScale"));
        Assert.False(PlayerPrefs.HasKey("PortalTimerStartedTimePortal1"));

        Click(free);
        Assert.Equal(1, PlayerPrefs.GetInt("FreePortalEnterWaisted"));
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Survive1", 2f));
    }

    [Fact] // J14: short of coins: buy the gap for gems, then the entry goes through
    public void ShortOfCoinsThePortalEntryRetriesAfterBuyingCoins()
    {
        PlayerPrefs.SetInt("ChestFallAnimationIsShown", 1);
        Wallet.CoinsCount = 100;
        Wallet.GemsCount = 5;
        OpenChestScreen();

        Click(Portals[0].startLevelButton);
        var panel = InApp.coinsBuyPanel;
        Assert.Equal(("260", "1", 100), (panel.howMuchAdd.text, panel.price.text, Wallet.CoinsCount));
        Click(panel.gameObject);
        Assert.Equal((4, 0), (Wallet.GemsCount, Wallet.CoinsCount));
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Survive1", 2f));
    }

    void LandOnPedestal()
    {
        Dragon.transform.position = Pedestal.position;
        EngineHost.Run(.1f);
    }

    [Fact] // J15: at the level end the arrow wins coins, an ad's arrow more (mend: counted once); closing adds them to the level's loot
    public void LevelEndWheelShotWinsCoinsForTheLevelLoot()
    {
        OpenWheelScene("level_A1.1");
        Collectable.CoinsColleceted = 50;
        LandOnPedestal();
        Assert.True(Wheel.barabAnimator.gameObject.activeSelf);
        WheelComesIn();

        Click(WheelUi.shotButton);
        Assert.True(EngineHost.RunUntil(() => WheelUi.closeButton.activeSelf, 5f));
        Assert.Contains("wheelcoins", Events);
        Assert.Equal("200", WheelUi.coinsStandingPrize.numberText.text);
        Assert.True(WheelUi.adsPanel.activeSelf);

        Click(WheelUi.adsButton.gameObject); // an ad's arrow: its prize flies once more and is counted once
        EngineHost.Step();
        Wheel.bowAnimator.GetComponent<MiniGameBow>().OnRefreshed(); // the refresh clip's event
        Click(WheelUi.shotButton);
        Assert.True(EngineHost.RunUntil(() => WheelUi.closeButton.activeSelf, 5f));
        EngineHost.Run(1f);
        Assert.Equal("400", WheelUi.coinsStandingPrize.numberText.text);

        Click(WheelUi.closeButton);
        Assert.True(WheelUi.lvlEndPanel.activeInHierarchy);
        Assert.True(Wheel.barabAnimator.IsTriggerSet("out"));
        Assert.True(EngineHost.RunUntil(() => Wallet.coinsToAdd == 450, 3f));
        Assert.Contains("level_A1.1", Wheel.levelEndArrow.GetWaistedArrowsLevelsNamesList());
    }

    [Theory] // J15: the level's free arrow is spent: an ad brings the arrow back, or the ad error panel shows
    [InlineData(true)]
    [InlineData(false)]
    public void ASpentArrowComesBackForAnAdOrTheErrorPanelShows(bool adReady)
    {
        PlayerPrefs.SetString("FreeArrowsWastedList", "[\"level_A1.1\"]");
        Advertisement.Ready = adReady;
        OpenWheelScene("level_A1.1");
        LandOnPedestal();
        WheelComesIn();
        Assert.False(WheelUi.shotButton.activeSelf);
        Assert.True(WheelUi.closeButton.activeSelf && WheelUi.adsPanel.activeSelf && Wheel.adsDragon.activeSelf);

        Click(WheelUi.adsButton.gameObject);
        EngineHost.Step();
        Assert.Equal(adReady, !WheelUi.adsPanel.activeSelf);
        Assert.Equal(!adReady, InApp.adsErrorPanel.gameObject.activeSelf);
        Assert.Contains("Ad2", Events);
        Assert.Contains(adReady ? "Adarrow" : "addooops", Events);
        if (!adReady) return;

        var bow = Wheel.bowAnimator.GetComponent<MiniGameBow>();
        Assert.True(Wheel.bowAnimator.IsTriggerSet("refresh"));
        bow.OnRefreshed(); // the refresh clip's event
        Assert.True(WheelUi.shotButton.activeSelf);
        Assert.False(Wheel.adsDragon.activeSelf);
        Assert.True(bow.arrow.gameObject.activeSelf);
    }

    [Fact] // J15: map wheel: arrows for ads, then its timer; closing goes back to the map (mend: its start saved in the invariant culture, so the map reads it under another culture)
    public void MapWheelWaitsOnItsTimerAfterTheLastAd()
    {
        CultureInfo.CurrentCulture = new CultureInfo("en-US"); // the session that starts the timer
        PlayerPrefs.SetInt("AdsShownTimes", 2);
        OpenWheelScene("MinigameScene", map: true);
        LandOnPedestal();
        WheelComesIn();
        Click(WheelUi.adsButton.gameObject);
        EngineHost.Step();
        Assert.Equal(3, PlayerPrefs.GetInt("AdsShownTimes"));
        Wheel.bowAnimator.GetComponent<MiniGameBow>().OnRefreshed(); // the refresh clip's event
        Click(WheelUi.shotButton);
        Assert.True(EngineHost.RunUntil(() => WheelUi.closeButton.activeSelf, 5f));

        var ads = WheelUi.adsPanelScripted;
        Assert.False(WheelUi.adsButton.gameObject.activeSelf);
        Assert.Equal(TextLocalization.Get("MapMinigame_AdsText2"), ads.textToLocalize.GetComponent<Text>().text);
        Assert.StartsWith("19:5", ads.timer.timerText.text);

        Click(WheelUi.closeButton);
        Assert.Equal(200, Wallet.coinsToAdd);
        Menu.transition.TransitionOutFinished(); // the transition's out clip event
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "LevelSelector", 1f));
        CultureInfo.CurrentCulture = new CultureInfo("th-TH"); // the device's culture changed
        Assert.StartsWith("19:5", MapWheelButton().timer.timerText.text);
    }

    [Theory] // J15: map wheel reopened: timer still runs (no ads) or is over (ads again)
    [InlineData(100, false)]
    [InlineData(1300, true)]
    public void MapWheelOffersAdsAgainOnlyWhenItsTimerIsOver(int secondsAgo, bool adsOffered)
    {
        PlayerPrefs.SetInt("AdsShownTimes", 3);
        SaveStart("TimerCountDownStartedTime", "", secondsAgo);
        OpenWheelScene("MinigameScene", map: true);
        LandOnPedestal();
        WheelComesIn();

        Assert.True(WheelUi.adsPanel.activeSelf);
        Assert.Equal(adsOffered, WheelUi.adsButton.gameObject.activeSelf);
        Assert.Equal(!adsOffered, WheelUi.adsPanelScripted.timer.visualRoot.activeSelf);
        Assert.Equal(adsOffered ? 0 : 3, PlayerPrefs.GetInt("AdsShownTimes"));
    }

    StartMinigamePanel MapWheelButton()
    {
        StartMinigamePanel panel = null;
        EngineHost.Build(() =>
        {
            panel = Make<StartMinigamePanel>();
            panel.timer = MinigameTimer(panel.transform);
            panel.buttonAnimator = panel.gameObject.AddComponent<Animator>();
        });
        EngineHost.Step();
        return panel;
    }

    [Theory] // J15: the map's wheel button jumps when the wheel is ready, else shows the time left
    [InlineData(false)]
    [InlineData(true)]
    public void MapWheelButtonShowsTheTimerWhileItRuns(bool running)
    {
        if (running) SaveStart("TimerCountDownStartedTime", "", 60);
        var panel = MapWheelButton();
        Assert.Equal(!running, panel.buttonAnimator.IsTriggerSet("jump"));
        Assert.Equal(running, panel.timer.visualRoot.activeSelf);
        Assert.StartsWith(running ? "18:5" : "", panel.timer.timerText.text);
    }

    [Fact] // J15: the prize of each segment kind (bounds included)
    public void EachSegmentKindGivesItsPrize()
    {
        var go = new GameObject("Segments");
        var coins = go.AddComponent<CoinsSegmentPrize>();
        coins.range = new MeltaRa.Utillities.Range { Min = 2, Max = 5 };
        var gems = go.AddComponent<GemsSegmentPrize>();
        gems.range = new MeltaRa.Utillities.Range { Min = 1, Max = 3 };
        Roll(coins, Coins, 200, 300, 400, 500);
        Roll(gems, BarabanSegment.SegmentType.GEMS, 1, 2, 3);
        Roll(go.AddComponent<CoinsSegmentPrizeWithFixedPrizes>(), Coins, 800, 1000, 1200);
        Roll(go.AddComponent<CageSegmentPrize>(), BarabanSegment.SegmentType.CAGE, 1);
        Roll(go.AddComponent<NothingSegmentPrize>(), BarabanSegment.SegmentType.NOTHING, 0);
    }

    static void Roll(SegmentPrize prize, BarabanSegment.SegmentType type, params int[] values)
    {
        Assert.Equal(type, prize.GetPrizeType());
        Assert.Equal(values, Enumerable.Range(0, 400).Select(_ => prize.GetPrizeValue()).Distinct().OrderBy(v => v));
    }

    [Theory] // J15: a free arrow on the first two levels, once each; a bought arrow always shoots
    [InlineData("level_A1.1", false, false)]
    [InlineData("level_A1.2", false, true)]
    [InlineData("level_A1.3", false, true)]
    [InlineData("level_A1.3", true, false)]
    public void FreeArrowOnlyOnTheFirstLevelsOnce(string level, bool bought, bool spent)
    {
        LevelEndArrow arrow = null;
        BuildList((level, () => (arrow = Make<LevelEndArrow>()).gameObject.AddComponent<SpriteRenderer>()));
        PlayerPrefs.SetString("FreeArrowsWastedList", "[\"level_A1.2\"]");
        SceneManager.LoadScene(0);
        EngineHost.Step();
        Collectable.ArrowColleceted = bought;
        Assert.Equal(spent, arrow.GetIsArrowWaisted(level));
        Assert.Equal(!spent, arrow.GetComponent<SpriteRenderer>().enabled);
    }
}
