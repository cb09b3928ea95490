// J9: the mountain: rescued cages browsed, dropped on a smith, timed, sped up or cut by the ads dragon, opened onto the hill.
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MountainTests : MountainTest
{
    [Fact] // J9: unopened cages fill the carousel (an opened one is its dragon on the hill); a tapped one comes to the centre as the one to drag; seen ones lose the new badge
    public void TappedCageComesToTheCentreAndIsTheOneToDrag()
    {
        SaveCages(Cage(CageType.WARRIOR_FIREBALL), Cage(CageType.WARRIOR_STONE), Cage(CageType.WARRIOR_ICE, opened: 1));
        var m = BuildMountain(false, CageType.WARRIOR_STONE, CageType.WARRIOR_FIREBALL, CageType.WARRIOR_ICE);
        var cages = CagesIn(m.Scroll.content);
        Assert.Equal(2, cages.Length);
        Assert.True(m.Slots[2].dragonObject.activeSelf && !m.Slots[2].questionObject.activeSelf);
        for (var i = 0; i < cages.Length; i++) cages[i].transform.localPosition = new Vector3(300f * i, 0f); // the content's layout
        Assert.All(cages, c => Assert.True(c.newStateObject.activeSelf));
        EngineHost.Step();
        var (stone, fire) = (cages[0], cages[1]);
        Assert.Equal("WARRIOR_STONE", m.Name.text);
        Assert.True(stone.CanDrag);

        Click(fire);
        Assert.True(EngineHost.RunUntil(() => fire.CanDrag, 3f));
        Assert.False(stone.CanDrag);
        Assert.Equal("WARRIOR_FIREBALL", m.Name.text);
        Assert.All(cages, c => Assert.False(c.newStateObject.activeSelf));
        m.Inventory.gameObject.SetActive(false);
        Assert.All(SavedCages().Where(c => c.isOpened == 0), c => Assert.Equal(1, c.isNew));
    }

    [Fact] // J9: a cage dropped on the smith runs its timer; sped up with coins it cracks and its dragon sits on its hill slot
    public void DroppedCageSpedUpOpensAndItsDragonSitsOnTheHill()
    {
        SaveCages(Cage(CageType.WARRIOR_FIREBALL));
        Coins = 1000;
        var m = BuildMountain(false, CageType.WARRIOR_FIREBALL);
        EngineHost.Step();
        var cage = CagesIn(m.Scroll.content).Single();

        Drop(cage, m.Smith);
        EngineHost.Step();
        var timer = m.Smith.timerObject;
        Assert.True(timer.gameObject.activeSelf);
        Assert.InRange(Left(m.Smith), 7195, 7200);
        Make<LocalNotificationManager>(); // J17 (mend): leaving the app at once schedules the smith's notifications
        EngineHost.Broadcast("OnApplicationPause", true);
        var first = Assets.SimpleAndroidNotifications.NotificationManager.Scheduled[0].FireAt;
        Assert.InRange((first - System.DateTime.Now).TotalSeconds, 7190, 7200); // when the smith is done
        Assert.Equal("1000", timer.speedUpCostText.text);
        Assert.Equal(m.Smith.dropZone.transform, cage.transform.parent);
        Assert.Equal("Go save the dragons!", m.Name.text);

        SpeedUp(m.Smith);
        EngineHost.Step();
        Assert.Equal(0, Coins);
        Assert.False(timer.gameObject.activeSelf);
        Assert.Equal("Crack", State(cage));
        cage.CageBroken(); // the Crack clip's events
        cage.MoveToLevel();
        var slot = m.Slots[0];
        Assert.True(EngineHost.RunUntil(() => slot.dragonObject.activeSelf, 3f));
        EngineHost.Step();
        Assert.True(cage == null);
        Assert.Equal(50, Coins);
        Assert.False(slot.questionObject.activeSelf);
        Assert.True(m.Info.gameObject.activeSelf);
        Assert.Equal("WarriorInfo", m.Info.missionInfo.text);
        m.Inventory.gameObject.SetActive(false);
        var saved = SavedCages().Single();
        Assert.Equal((1, 1), (saved.isOnDropZone, saved.isOpened));
        Assert.False(PlayerPrefs.HasKey("TimerCenterCage"));
    }

    [Theory] // J9: the ads dragon's video cuts 2 h off the smith's timer; a 2 h cage then opens for nothing
    [InlineData(10800, 3600)]
    [InlineData(7200, 0)]
    public void AdsDragonCutsTwoHoursOffTheTimer(int timeToOpen, int left)
    {
        SaveCages(Cage(CageType.WARRIOR_ICE, timeToOpen));
        var (m, dragon) = MountainWithAdsDragon();
        var cage = CagesIn(m.Scroll.content).Single();
        Drop(cage, m.Smith);
        EngineHost.Step();
        Assert.True(dragon.GetComponent<Animator>().GetBool("CanHelp"));

        Click(dragon.GetComponentInChildren<Button>());
        EngineHost.Run(2f);
        Assert.Contains("Adskip", Amplitude.Instance.Events);
        if (left > 0) Assert.InRange(Left(m.Smith), left - 5, left);
        else Assert.True(EngineHost.RunUntil(() => State(cage) == "Crack", 3f));
        Assert.Equal(left > 0, m.Smith.IsTimerOn);
        Assert.Equal(left > 0, dragon.GetComponent<Animator>().GetBool("CanHelp"));
        Assert.Equal(0, Coins);
    }

    [Fact] // J11: with no ad to show, the ads dragon opens the ad-error panel, which closes by its button
    public void AdsDragonWithoutAnAdShowsTheErrorPanel()
    {
        SaveCages(Cage(CageType.WARRIOR_ICE));
        var (m, dragon) = MountainWithAdsDragon();
        Drop(CagesIn(m.Scroll.content).Single(), m.Smith);
        Advertisement.Ready = false;

        Click(dragon.GetComponentInChildren<Button>());
        EngineHost.Run(2f);
        Assert.True(Shop.adsErrorPanel.gameObject.activeSelf);
        Assert.Contains("addooops", Amplitude.Instance.Events);
        Assert.InRange(Left(m.Smith), 7195, 7200);
        Click(Shop.adsErrorPanel.GetComponentInChildren<Button>());
        EngineHost.Step();
        Assert.Equal("modal_out", State(Shop.adsErrorPanel));
    }

    (Mountain, AdsDragonBehavior) MountainWithAdsDragon()
    {
        var m = BuildMountain(false, CageType.WARRIOR_ICE);
        AdsDragonBehavior dragon = null;
        EngineHost.Build(() =>
        {
            dragon = Ui<AdsDragonBehavior>("AdsDragon");
            dragon.gameObject.AddComponent<Animator>();
            (dragon.breakerCenter, dragon.breakerLeft) = (m.Smith, m.LeftSmith);
            Button("Help", dragon.transform, dragon.ShowAds);
        });
        EngineHost.Step();
        return (m, dragon);
    }

    [Fact] // J9, first mountain: the drop zone hears the first mountain's inventory, so a cage lying on the smith gets its timer
    public void FirstMountainSmithTimesTheCageLyingOnIt()
    {
        var m = BuildMountain(true, CageType.MASTER_ADS_REVIVE, CageType.WARRIOR_FIREBALL);
        var lying = Object.Instantiate(((CageInventoryUIFirstMountain)m.Inventory).cageInfo[1].cagePrefab, m.Smith.dropZone.transform).GetComponent<DraggableCage>();
        lying.cageInfo = Cage(CageType.WARRIOR_FIREBALL, 3600);
        EngineHost.Step();
        var carousel = CagesIn(m.Scroll.content).Single().cageInfo;
        Assert.Equal((CageType.MASTER_ADS_REVIVE, 7200, true), (carousel.cageType, carousel.timeToOpen, carousel.isFreeToOpen));

        m.Transition.TransitionInFinished(); // the transition's In clip event
        Assert.True(EngineHost.RunUntil(() => m.Smith.IsTimerOn, 2f));
        Assert.Same(lying.cageInfo, m.Smith.cageInfo);
        Assert.InRange(Left(m.Smith), 3595, 3600);
    }

    [Fact]
    public void FirstMountainOpenedDragonFliesToItsSlot() // J9, first mountain
    {
        var m = BuildMountain(true, CageType.MASTER_ADS_REVIVE);
        EngineHost.Step();
        var cage = CagesIn(m.Scroll.content).Single();
        Drop(cage, m.Smith);
        SpeedUp(m.Smith);
        cage.CageBroken(); // the Crack clip's events
        cage.MoveToLevel();
        Assert.True(EngineHost.RunUntil(() => m.Slots[0].dragonObject.activeSelf, 3f));
    }

    [Theory] // J9 rule: a cage saved on the smith resumes its timer from the saved start, its price 125 lower per 15 min gone; past its time it opens free
    [InlineData(1, 7200, "1000")]
    [InlineData(4, 0, null)]
    public void SmithTimerResumesFromItsSavedStart(int hoursAgo, int left, string cost)
    {
        var cage = Cage(CageType.WARRIOR_STONE, 10800, onSmith: 1);
        SaveCages(cage);
        PlayerPrefs.SetString("TimerCenterCage", Tiny.Json.Encode(cage));
        PlayerPrefs.SetString("TimerCenter", System.DateTime.Now.AddHours(-hoursAgo).ToString()); // as CageTimerUI saves it
        var m = BuildMountain(false, CageType.WARRIOR_STONE);
        EngineHost.Step();
        var onSmith = CagesIn(m.Smith.dropZone.transform).Single();
        Assert.Empty(CagesIn(m.Scroll.content));

        m.Transition.TransitionInFinished(); // the transition's In clip event
        EngineHost.Run(1f);
        Assert.Equal(left > 0, m.Smith.IsTimerOn);
        Assert.Equal(left > 0 ? null : "Crack", State(onSmith));
        if (left > 0) Assert.InRange(Left(m.Smith), left - 5, left);
        if (left > 0) Assert.Equal(cost, m.Smith.timerObject.speedUpCostText.text);
    }

    [Theory] // J9 rule: the speed-up takes the timer's price, nothing for the first heart's cage; short of coins the coin panel sells the gap for gems, then opens it
    [InlineData(CageType.WARRIOR_FIREBALL, 1000, 0)]
    [InlineData(CageType.MASTER_HEART_1, 0, 0)]
    [InlineData(CageType.WARRIOR_FIREBALL, 300, 2)]
    public void SpeedUpPaysThePriceOrSellsTheGap(CageType type, int coins, int gems)
    {
        SaveCages(Cage(type));
        (Coins, Gems) = (coins, gems);
        var m = BuildMountain(false, type);
        EngineHost.Step();
        var cage = CagesIn(m.Scroll.content).Single();
        Drop(cage, m.Smith);
        EngineHost.Step();
        Assert.Equal(type == CageType.MASTER_HEART_1, m.Smith.timerObject.freeSpeedUpPlate.activeSelf);

        SpeedUp(m.Smith);
        if (gems > 0) Click(BuyButton(Shop.coinsBuyPanel));
        EngineHost.Step();
        Assert.Equal("Crack", State(cage));
        Assert.Equal((0, 0), (Coins, Gems));
    }
}
