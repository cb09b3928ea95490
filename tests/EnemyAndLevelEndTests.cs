// J26 enemies and hazards, J27 caged dragons, J28 missions, J29 the level's end, on the LevelScene rig.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static EnemyScene;
using static UnityEngine.EngineHost;

public class EnemyAndLevelEndTests : GameTest
{
    static CollectedResourcesManager Bank => CollectedResourcesManager.Instance;

    static void PickUp<T>(LevelScene s) where T : Component
    {
        s.dragon.fireballShooter.GetComponent<FireballShootingAbility>().bulletsForEachUpgradeLevel[0].tag = "Bullet";
        Put<T>(s, Vector3.zero);
        Run(0.1f);
        s.Eat();
    }

    // J26: fireballs kill a wave's monkeys, each removed when its death state ends; the last one's fatality
    // slows time and zooms the camera in and back.
    [Fact]
    public void ShotMonkeysFallAndTheLastOfAWaveSlowsTime()
    {
        MonkeyBehaviour[] monkeys = null;
        var slow = ScriptableObject.CreateInstance<FatalityPresentation>();
        slow.timeSlowingCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        slow.zoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        var s = LevelScene.Load(l =>
        {
            var fatality = l.Prefab("Fatality").AddComponent<MonkeyFatality>();
            Set(fatality, "_presentation", slow);
            var wave = new GameObject("Wave").AddComponent<WaveController>();
            monkeys = Enumerable.Range(0, 4).Select(i => Monkey<MonkeyBehaviour>(l, new Vector3(6 + 1.5f * i, 0))).ToArray();
            foreach (var m in monkeys) (m.fatalityPrefab, m.transform.parent) = (fatality, wave.transform);
            wave.transform.SetParent(l.rig.transform, true);
        });
        s.TakeOff();
        var size = s.camera.orthographicSize;
        PickUp<FireballPickUp>(s);
        Assert.True(RunUntil(() => monkeys[2].monkeyAnimator.IsTriggerSet("Die"), 3f));
        Assert.Equal(1f, Time.timeScale);
        EndDeath(monkeys[0]);
        Assert.False(monkeys[0].gameObject.activeSelf);

        Assert.True(RunUntil(() => monkeys[3] == null, 2f));
        Assert.Equal(1, Count("Fatality"));
        Assert.Equal(0.3f, Time.timeScale, 2);
        Assert.True(RunUntil(() => Time.timeScale == 1f, 1.3f));
        Assert.True(RunUntil(() => s.camera.orthographicSize < 0.91f * size, 1f));
        Run(1f);
        Assert.Equal(size, s.camera.orthographicSize, 2);
    }

    // J26 rule: every hazard that reaches the dragon takes one heart (a kamikaze's touch and blast together too).
    [Theory]
    [InlineData(typeof(Stone))]
    [InlineData(typeof(Laser))]
    [InlineData(typeof(RocketBehavior))]
    [InlineData(typeof(KamikadzeMonkeyBehavior))]
    public void HazardTakesOneHeart(System.Type hazard)
    {
        PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), 3);
        var s = LevelScene.Load();
        s.TakeOff();
        Component thing = hazard == typeof(KamikadzeMonkeyBehavior) ? Monkey<KamikadzeMonkeyBehavior>(s, new Vector3(3, 0), false)
            : hazard == typeof(RocketBehavior) ? Dynamic(Put<RocketBehavior>(s, new Vector3(12, 4)))
            : (Component)Put(s, new Vector3(3, 0), hazard);
        if (thing is Laser laser)
            (laser.leftHead, laser.leftLaser) = (Go("Head").transform, Go("Beam"));
        if (thing is RocketBehavior rocket)
            (rocket.rocketSpeed, rocket.explodePrefab) = (8f, Spawned(s, "Boom"));
        Run(2f);
        Assert.Equal(2, s.dragon.currentHp);
        if (thing is MonkeyBehaviour kamikaze) Assert.Equal(1, kamikaze.monkeyAnimator.TriggerSetCount("Die"));
        if (hazard == typeof(RocketBehavior)) Assert.True(thing == null && Count("Boom") == 1);
    }

    // J26 rule: a mine hit takes a heart; its blast kills a monkey, breaks a near box (with loot) and spiked log,
    // pushes a far box, hurts a trap, sets off the next mine.
    [Fact]
    public void MineBlastReachesWhatIsAround()
    {
        PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), 3);
        var s = LevelScene.Load();
        s.TakeOff();
        var mine = Dynamic(Put<MineBehavior>(s, new Vector3(3, 0)));
        (mine.explosionDamage, mine.explosionRadius, mine.maxDistanceToCenter, mine.explosionPower) = (1, 4f, 2f, 5f);
        mine.explodePrefab = Spawned(s, "Blast");
        var next = Dynamic(Put<MineBehavior>(s, new Vector3(2, 3.5f)));
        (next.explosionRadius, next.explodePrefab) = (1f, mine.explodePrefab);
        var monkey = Monkey<MonkeyBehaviour>(s, new Vector3(4, 2), false);
        var near = Dynamic(Put<Box>(s, new Vector3(4.5f, 0)));
        (near.boxExplode, near.dropInfo) = (Spawned(s, "BoxBurst"), Loot(s));
        var far = Dynamic(Put<Box>(s, new Vector3(6, 1)));
        var log = Put<SpikeWood>(s, new Vector3(3, -1.8f));
        log.spikeExplode = Spawned(s, "LogBurst");
        var trap = Put<DropableObject>(s, new Vector3(5, -2));
        (trap.tag, trap.health, trap.objectAnimator) = ("StaticTrap", 5f, trap.gameObject.AddComponent<Animator>());
        Assert.True(RunUntil(() => !mine.gameObject.activeSelf, 1f));
        Step();
        Assert.Equal(2, s.dragon.currentHp);
        Assert.False(next.gameObject.activeSelf);
        Assert.Equal(1, monkey.monkeyAnimator.TriggerSetCount("Die"));
        Assert.True(near == null && log == null && far != null);
        Assert.Equal((1, 1, 1), (Count("BoxBurst"), Count("Loot"), Count("LogBurst")));
        Assert.True(far.GetComponent<Rigidbody2D>().velocity.x > 0f);
        Assert.Equal(4f, trap.CurrentHealth);
    }

    // J26: a helicopter or tank attacks once the camera passes; fireballs show on its health bar; the last
    // health's hit kills it once: it stops shooting, drops its loot, counts as a kill.
    [Theory]
    [InlineData(typeof(HelicopterBehavior))]
    [InlineData(typeof(PanzerMonkeyBehaviour))]
    public void HelicopterAndTankDieOnceAndDropTheirLoot(System.Type type)
    {
        HelicopterBehavior heli = null;
        var s = LevelScene.Load(l =>
        {
            Missions(kill: true);
            heli = (HelicopterBehavior)Dynamic(Put(l, new Vector3(12, 0), type, size: 2f));
            (heli.health, heli.objectAnimator, heli.dropInfo) = (3f, heli.gameObject.AddComponent<Animator>(), Loot(l));
            heli.triggerForAttack = Go("Attack", heli.transform).AddComponent<BoxCollider2D>();
            heli.triggerForAttack.transform.position = new Vector3(2, 0);
            heli.pathPoints = new[] { heli.transform, Go("PathEnd").transform };
            heli.pathPoints[1].position = heli.transform.position + new Vector3(40, 0);
            (heli.firePoint, heli.startDelay, heli.singleBulletPrefab) = (heli.transform, 0.2f, Spawned(l, "Shot"));
            heli.singleBulletPrefab.AddComponent<Rigidbody2D>().gravityScale = 0f;
            heli.HealthBar = Go("HealthBar", heli.transform, false).AddComponent<Canvas>();
            heli.HealthBarImage = Go("Fill", heli.HealthBar.transform).AddComponent<Image>();
            if (heli is PanzerMonkeyBehaviour tank) (tank.panzerObject, tank.panzerRotationTime) = (Go("Turret", tank.transform).transform, 3f);
        });
        s.TakeOff();
        Run(1.5f);
        Assert.True(heli.HealthBar.gameObject.activeSelf && Count("Shot") > 0);
        PickUp<FireballPickUp>(s);
        Assert.True(RunUntil(() => heli.CurrentHealth < 3f, 2f));
        Assert.Equal(heli.CurrentHealth / 3f, heli.HealthBarImage.fillAmount, 3);
        Assert.True(RunUntil(() => heli.objectAnimator.IsTriggerSet("Die"), 3f));
        var shots = Count("Shot");
        Run(3f);
        Assert.Equal(shots, Count("Shot"));
        Assert.Equal(1, heli.objectAnimator.TriggerSetCount("Die"));
        Assert.False(heli.HealthBar.gameObject.activeSelf || heli.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, Count("Loot"));
        Assert.Equal(1, UserMissionManager.GetMonkeysKilledNumber());
    }

    // J26 rule (mend): a tower monkey takes the hit of a shield satellite as of the shield.
    [Fact]
    public void TowerMonkeyTakesTheShieldSatellitesHit()
    {
        MonkeyThatSitsOnTower monkey = null;
        var s = LevelScene.Load(l =>
        {
            var shield = l.dragon.shield.GetComponent<ShieldAbility>();
            shield.shieldUpgradesFile.additionalCirclesUpgradesLevels.level0 = 1f;
            var satellite = Go("Satellite", shield.additionalSatellites.transform);
            (satellite.tag, satellite.transform.localPosition) = ("Shield", new Vector3(0, 3));
            satellite.AddComponent<CircleCollider2D>().isTrigger = true;
            shield.additionalSatellites.satellites = new[] { satellite.AddComponent<ShieldSattelite>() };
            monkey = Put<MonkeyThatSitsOnTower>(l, new Vector3(0, 3), true);
        });
        s.TakeOff();
        PickUp<ShieldPickUp>(s);
        s.animator.Play("ShieldCast");
        Run(0.5f);
        Assert.Equal(2f, monkey.health);
    }

    // J26 rule (mend): when a tower that was switched off and on again has its monkey iced, the monkey dies once.
    [Fact]
    public void IcedTowerMonkeyDiesOnceAfterItsTowerCameBack()
    {
        MonkeyTower tower = null;
        LevelScene.Load(l =>
        {
            tower = new GameObject("Tower", typeof(AudioSource)).AddComponent<MonkeyTower>();
            tower.monkey = Go("Monkey", tower.transform).AddComponent<MonkeyThatSitsOnTower>();
            (tower.monkey.explodePrefab, tower.monkey.dropInfo) = (Spawned(l, "TowerBurst"), Loot(l));
            tower.shotObstacle = Go("Gun", tower.monkey.transform).AddComponent<ShotObstacle>();
            tower.shotObstacle.gameObject.AddComponent<AudioSource>();
            tower.shotObstacle.noStartShottingOnAwakeOrTrigger = true;
            tower.animator = Go("Body", tower.transform).AddComponent<Animator>();
            tower.animator.gameObject.AddComponent<BoxCollider2D>();
            tower.animator.gameObject.AddComponent<IcedDeathAnimation>().icedViewObject = Go("Ice", tower.animator.transform, false);
        });
        tower.gameObject.SetActive(false);
        tower.gameObject.SetActive(true);
        var monkey = tower.monkey;
        monkey.TurnOnIcedState(); // as the ring of ice does
        Run(1f);
        Assert.True(monkey == null);
        Assert.Equal(1, Count("Loot"));
    }

    // J26 rule (mend): the snake boss's placer monkey dies on the hit that takes its last hp, not one hit later.
    [Fact]
    public void PlacerMonkeyDiesOnTheHitThatTakesItsLastHp()
    {
        MonkeyPlacer placer = null;
        LevelScene.Load(l =>
        {
            var p = placer = new GameObject("Placer").AddComponent<MonkeyPlacer>();
            (p.animator, p.hp, p.canvas) = (p.gameObject.AddComponent<Animator>(), 2f, Go("Health", p.transform));
            (p.damageListener, p.snakeSegmentAdderListener) = (Go("Hitbox", p.transform).AddComponent<TriggerObject>(), Go("Adder", p.transform).AddComponent<TriggerObject>());
            (p.damageListener.TagToCheck, p.healthBar) = ("Bullet", Go("Bar", p.canvas.transform).AddComponent<Image>());
            p.fireBall = Go("Fireball", p.transform).AddComponent<SnakeBossBallDamager>();
        });
        var died = 0;
        placer.Died += () => died++;
        placer.SetPathPoints(new[] { placer.transform }); // as the boss's spawner sets it
        placer.SetFireBallPoints(new[] { placer.transform });
        Run(1f);
        var iceball = Go("Iceball", placer.transform, false);
        (iceball.tag, iceball.AddComponent<BoxCollider2D>().isTrigger) = ("Bullet", true);
        iceball.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        for (var hit = 1; hit <= 2; hit++)
        {
            iceball.SetActive(true);
            Step();
            iceball.SetActive(false);
            Step();
            Assert.Equal(hit == 2 ? 1 : 0, died);
        }
        Assert.Equal(1, placer.animator.TriggerSetCount("die"));
        Assert.Equal(0.5f, placer.healthBar.fillAmount);
    }

    // J26 rule (mend): a stone dropper with no trigger drops stones from the start, and can be switched off.
    [Fact]
    public void StoneDropperWithoutTriggerDropsFromTheStart()
    {
        DropDownStone dropper = null;
        LevelScene.Load(l =>
        {
            dropper = new GameObject("Dropper", typeof(AudioSource)).AddComponent<DropDownStone>();
            dropper.shotTimeInterval = 1f;
            dropper.shotPrefabs = new List<GameObject> { Spawned(l, "Stone") };
            dropper.shotPrefabs[0].AddComponent<Rigidbody2D>();
        });
        Run(2.5f);
        Assert.Equal(3, Count("Stone"));
        dropper.gameObject.SetActive(false);
        Run(1f);
        Assert.Equal(3, Count("Stone"));
        dropper.gameObject.SetActive(true);
    }

    // J27: the dragon stays in a cage's circle until it empties and the prisoner escapes; leaving the level saves
    // the rescue and queues the cage for the map; on replay the rescued cage stays gone and counts for the mission.
    [Fact]
    public void RescuedCageIsSavedAndStaysRescuedOnReplay()
    {
        PlayerPrefs.SetInt(ConstansPrefs.TutorLevelComplete, 1);
        DragonSave[] cages = null;
        var s = LevelScene.Load(l =>
        {
            Missions(save: true);
            cages = new[] { Cage(l, new Vector3(7, 0), CageType.WARRIOR_ICE), Cage(l, new Vector3(40, 0), CageType.WARRIOR_STONE) };
            new GameObject("Cages").AddComponent<LevelDragonCageManager>().dragonCages = cages.Select(c => c.dragonCageState).ToList();
        });
        s.TakeOff();
        Run(1f);
        Assert.True(cages[0].circleImage.enabled);
        Assert.InRange(cages[0].circleImage.fillAmount, 0.4f, 0.7f);
        Assert.True(RunUntil(() => !cages[0].radius.activeSelf, 1.5f));
        Assert.Equal(1, UserMissionManager.GetResquesNumberMade());

        EventSystem.Click(s.pauseButton.gameObject);
        EventSystem.Click(s.toMap.gameObject);
        Run(0.5f);
        s.transition.TransitionOutFinished(); // the out animation's event
        Step();
        Assert.Equal(LevelScene.Map, ActiveScene);
        var saved = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString(ConstansPrefs.DragonCageStatistics));
        Assert.Equal(new[] { 1, 0 }, saved[LevelScene.Name].Select(c => c.isSaved));
        Assert.Equal(new[] { CageType.WARRIOR_ICE }, Bank.cagesToAdd.GetListValues());

        SceneManager.LoadScene(LevelScene.Name);
        Step();
        Assert.False(cages[0].gameObject.activeSelf);
        Assert.True(cages[1].gameObject.activeSelf);
        Assert.Equal(1, UserMissionManager.GetResquesNumberMade());
    }

    static string Label(Component parent, string name) => parent.transform.Find(name).GetComponent<Text>().text;

    // J28: the reminder shown at take-off counts the kills and closes with praise; at the pedestal the missions
    // done give medals, the results show them, the pedestal shows the medals, the end buttons come.
    [Fact]
    public void MissionsAreRemindedCountedAndMedalledAtTheEnd()
    {
        End end = null;
        var s = LevelScene.Load(l =>
        {
            Missions(kill: true, untouched: true);
            KillAllReminder(l);
            Monkey<MonkeyBehaviour>(l, new Vector3(8, 0));
            end = LevelEnd(l, 25f);
        });
        s.TakeOff();
        var reminder = s.menu.GetComponentInChildren<MissionReminderModalKillAll>();
        Assert.Equal(("0", "1"), (Label(reminder, "Count"), Label(reminder, "Total")));
        PickUp<FireballPickUp>(s);
        Assert.True(RunUntil(() => Label(reminder, "Count") == "1", 2f));
        Run(1f);
        Assert.Equal("tutor_MissionComplited", reminder.GetComponent<Animator>().CurrentState());

        Assert.True(RunUntil(() => end.restart.activeSelf, 15f));
        Assert.Equal(new[] { 1, 2 }, Bank.medalsToAdd.GetListValues());
        var kill = end.results.killAllMission;
        Assert.Equal("1/1", kill.missionValues.text);
        Assert.True(kill.effect.activeSelf && kill.missionCompleted.activeSelf && !kill.missionFailed.activeSelf);
        Assert.True(end.results.stayUntouchedMission.missionCompleted.activeSelf);
        Assert.True(end.close.activeSelf && end.map.activeSelf);
        Assert.Equal("Unbrecable", end.medals.shieldObject.GetComponent<Animator>().CurrentState());
        kill.missionCompleted.GetComponent<LevelEndAnimationEvents>().EnableKillAllEffects(); // the medal clip's event
        Assert.True(end.medals.killAllObject.activeSelf);
    }

    // J28 rules (mend): the untouched mission's result lights its own step; a hit fails it: no medal, the pedestal's
    // shield shows broken, and a level that asks for every mission then offers only the restart; a failed kill-all
    // leaves the save-all medal alone.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void UntouchedMissionShowsItsResultOnItsOwnStep(bool hit)
    {
        PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), 2);
        End end = null;
        var s = LevelScene.Load(l =>
        {
            Missions(kill: hit, untouched: true);
            if (hit) Monkey<MonkeyBehaviour>(l, new Vector3(4, 4));
            end = LevelEnd(l, 10f);
            end.ui.proceeedOnlyIfAllMissionsDone = true;
        });
        s.TakeOff();
        if (hit) Put<DamageDealOnTrigger>(s, new Vector3(3, 0));
        Assert.True(RunUntil(() => end.restart.activeSelf, 15f));
        var untouched = end.results.stayUntouchedMission;
        Assert.True(untouched.effect.activeSelf);
        Assert.Equal(hit, end.results.killAllMission.effect.activeSelf);
        Assert.False(end.medals.badSaveAllObject.activeSelf); // a failed kill-all is not a failed save-all
        Assert.Equal((!hit, hit), (untouched.missionCompleted.activeSelf, untouched.missionFailed.activeSelf));
        Assert.Equal(hit ? 0 : 1, Bank.medalsToAdd.Count);
        Assert.Equal(hit ? "Unbrecable_bad" : "Unbrecable", end.medals.shieldObject.GetComponent<Animator>().CurrentState());
        Assert.Equal(!hit, end.map.activeSelf && end.close.activeSelf);
    }

    // J28 rule: a mission done in an earlier play is not reminded, gives no medal again, and shows done at once.
    [Fact]
    public void MissionDoneBeforeIsNeitherRemindedNorMedalledAgain()
    {
        PlayerPrefs.SetInt(LevelScene.Name + "IsMonkeyKillingCompleted", 1);
        End end = null;
        var s = LevelScene.Load(l =>
        {
            Missions(kill: true);
            KillAllReminder(l);
            Monkey<MonkeyBehaviour>(l, new Vector3(4, 4));
            end = LevelEnd(l, 10f);
        });
        s.TakeOff();
        Assert.Null(s.menu.GetComponentInChildren<MissionReminderModalKillAll>());
        Assert.True(RunUntil(() => end.restart.activeSelf, 15f));
        Assert.Equal(0, Bank.medalsToAdd.Count);
        var kill = end.results.killAllMission;
        Assert.True(kill.missionCompleted.activeSelf && !kill.effect.activeSelf && !kill.infoButton.activeSelf);
        Assert.True(end.map.activeSelf);
    }

    // J29: landing on the pedestal hides the HUD, keeps the loot for the map, unlocks the next level; the reward
    // bursts into the reward panel, whose coins fly in and join the loot once.
    [Fact]
    public void LandingOnThePedestalSavesTheLootAndGivesTheReward()
    {
        End end = null;
        var s = LevelScene.Load(l =>
        {
            for (var i = 0; i < 3; i++) Put<CoinCollectable>(l, new Vector3(2 + i, 0));
            end = LevelEnd(l, 10f);
        });
        LevelsManager.Instance.LockLevels();
        s.TakeOff();
        Assert.True(RunUntil(() => !s.hud.activeSelf, 5f));
        Assert.Equal(3, Bank.coinsToAdd);
        Assert.True(LevelsManager.Instance.IsLevelUnlocked(1, 2));
        Assert.True(RunUntil(() => s.positiveEnd.activeSelf, 1.5f));
        Assert.Equal(end.pedestal.target.position, s.dragon.transform.position);
        Assert.Equal("100", end.ui.resourceQuantityText.text);
        Assert.All(end.ui.targetImages, i => Assert.Same(end.ui.coinsSprite, i.sprite));
        Assert.True(RunUntil(() => end.ui.lvlEndPanel.gameObject.activeSelf, 3f));
        Assert.True(end.ui.quantityText.gameObject.activeSelf);
        Run(2f);
        Assert.Equal(103, Bank.coinsToAdd);
        Assert.Equal(1f, Time.timeScale);
    }

}
