// J32 snake boss and Buka, J34/J26 stone dam, J35 feature level and the map's and mountain's tutorials.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static BossScene;
using static TutorialScene;
using static UnityEngine.EngineHost;

public class SnakeBukaAndTutorialTests : MountainTest
{
    static Vector3 Ahead(LevelScene s, float x, float y = 0) => s.dragon.transform.position + new Vector3(x, y);

    static GameObject Falling(string name, Vector3 at, string tag = "Untagged")
    {
        var go = Go(name);
        go.tag = tag;
        go.transform.position = at;
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        return go;
    }

    // J26/J34 (mend): the dam's trigger stops the camera while the dragon is pushed forward; the boss grenade blows the
    // rock away and the camera flies on at its true speed, not at the sped-up one.
    [Fact]
    public void BossGrenadeBlowsTheDamAndTheCameraFliesOnAtItsTrueSpeed()
    {
        StoneDam dam = null;
        var s = LevelScene.Load(l =>
        {
            dam = Body("Dam", Ahead(l, 30), size: 3).AddComponent<StoneDam>();
            dam.GetComponent<BoxCollider2D>().isTrigger = false;
            dam.rock = Go("Rock", dam.transform);
            dam.explosion = l.Prefab("Explosion");
            dam.camStopTrig = Trigger(Ahead(l, 14));
            dam.camStopTrig.GetComponent<BoxCollider2D>().size = new Vector2(1, 20);
        });
        s.TakeOff();
        EventSystem.PointerDown(s.touch.gameObject, new Vector2(500, 500));
        Run(0.2f);
        EventSystem.PointerMove(new Vector2(3000, 500));
        Assert.True(RunUntil(() => s.rig.GetTrueCameraSpeed() == 0f, 5f));
        EventSystem.PointerUp(s.touch.gameObject, new Vector2(3000, 500));
        Falling("Grenade", dam.transform.position, GameTags.BossGrenade);
        Run(0.1f);
        Assert.True(dam.rock == null);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.Equal(5f, s.rig.GetTrueCameraSpeed());
    }

    // J32: the Buka's angry jump lands (its clip's event); the stone spawners drop stones, a stone on the dragon costs a heart and bursts.
    [Fact]
    public void BukaJumpDropsStonesThatHitTheDragon()
    {
        PlayerPrefs.SetInt("MASTER_HEART_1", 2);
        BukaBossScript buka = null;
        var s = LevelScene.Load(l =>
        {
            buka = Add<BukaBossScript>();
            var stone = Falling("Stone", default);
            stone.transform.SetParent(l.prefabs, false);
            stone.GetComponent<Rigidbody2D>().gravityScale = 1f;
            stone.AddComponent<BukaExplode>().explodeObject = l.Prefab("Burst");
            stone.GetComponent<BukaExplode>().explodeObject.AddComponent<Animation>().clip = new AnimationClip("burst", 0.3f);
            Add<StoneFallBeh>().With(f => { f.stones = stone; f.radiusOfSpawn = 0.1f; f.maxStoneCount = 1; }).transform.position = Ahead(l, 0.5f, 3);
        });
        s.TakeOff();
        s.rig.CurrentCameraSpeed = 0f; // the Buka's arena holds the camera
        buka.OnAngryJump(); // the angry-jump clip's landing event
        Assert.True(RunUntil(() => GameObject.Find("Stone(Clone)") != null, 1.2f));
        Assert.True(RunUntil(() => GameObject.Find("Burst(Clone)") != null, 3f));
        Assert.Null(GameObject.Find("Stone(Clone)"));
        Assert.Equal(1, s.dragon.currentHp);
    }

    // The snake boss with its triggers in the dragon's way, one crossing, a tail of two and the monkey spawner; the points of the
    // second phase ride with the camera, the monkey's fireball lands on the dragon's spot.
    static SnakeBossScript Snake(LevelScene l, Box plank)
    {
        Transform Fixed(float x, float y) => Go("Point", l.rig.transform).transform.With(t => t.localPosition = new Vector3(x, y));
        var b = Add<SnakeBossScript>();
        b.body = Go("Body", b.transform).transform.With(t => t.position = Ahead(l, 14, 3));
        b.snakeHeadAnimator = Add<Animator>(b.body);
        b.snakeHeadAnimator.AddBehaviour("die", ScriptableObject.CreateInstance<AnimatorOnStateExitSendMessage>());
        b.deathSoundSource = Go("DeathSound", b.transform, false);
        b.appearTrigger = Trigger(Ahead(l, 2));
        b.appearOnScreenPoint = At(Ahead(l, 10).x, 3);
        (b.mainCamera, b.cameraParent, b.firstPhaseShootingDelay) = (l.rig, l.camera.transform, 0.5f);
        b.cannonObject = Go("Cannon", b.body).transform;
        b.patterns = new[] { l.Prefab("Pattern").transform };
        b.healthPlusPrefab = Thing<LifePlus>(l, "Life").GetComponent<LifePlus>();
        b.spikesAndWoodBarikade = new SpikesAndWoodBarikade { woodPlanks = new[] { plank } };
        b.stopFirstPhaseTrigger = Trigger(Ahead(l, 6));
        b.startSecondPhaseTrigger = Trigger(Ahead(l, 11));
        b.bossHpCounter = Add<SnakeBossHpCounter>().With(c => c.textField = Add<Text>(c.transform)).gameObject;
        b.snakeBossTrajectories = new[] { Add<SnakeBossTrajectory>().With(t => (t.startPoint, t.finishPoint, t.alarmSign) = (Fixed(20, 3), Fixed(-20, 3), Go("Alarm", t.transform))) };
        (b.secondPhaseMoveByTrajectrorySpeed, b.secondPhaseWaitAfterStartTrajectryBeforeMonkeyStart) = (10f, 1f); // a long snake's crossing
        b.tail = Add<AudioSource>(b.body).gameObject.AddComponent<SnakeBossTail>();
        b.tail.startSegmentsNumber = 2;
        b.tail.segmentPrefab = l.Prefab("Segment").AddComponent<SnakeBossSegment>().With(g => g.animator = g.gameObject.AddComponent<Animator>());
        b.tail.animationPlusMinusPrefab = l.Prefab("Sign").AddComponent<SnakeBossPartAddRemoveAnimationUnit>().With(u =>
            (u.signTransform, u.spriteObject, u.lifeTime, u.flyAwaySpeed) = (u.transform, u.gameObject.AddComponent<SpriteRenderer>(), 0.3f, 20f));

        var m = Body("Placer", default, l.prefabs).AddComponent<MonkeyPlacer>();
        (m.hp, m.animator, m.canvas) = (1, m.gameObject.AddComponent<Animator>(), Go("Canvas", m.transform));
        m.healthBar = Add<Image>(m.canvas.transform);
        m.damageListener = Trigger(default, m.transform).With(t => t.TagToCheck = "Bullet");
        m.snakeSegmentAdderListener = Trigger(default, m.transform);
        m.fireBall = Body("Fireball", default, m.transform).AddComponent<SnakeBossBallDamager>();
        b.placersSpawner = Add<PlacersSpawner>(l.rig.transform).With(p =>
        {
            p.transform.localPosition = new Vector3(4, 4);
            (p.placerPrefab, p.monkeyPathPoints, p.monkeyFireballPoints) = (m, new[] { Fixed(2, 0), Fixed(3, 0) }, new[] { Fixed(-5, 0) });
            p.weapon = Thing<IceBallPickUp>(l, "IceWeapon").GetComponent<IceBallPickUp>();
            p.weaponUpgrades = l.dragon.iceballShooter.GetComponent<IceballShootingAbility>().iceballShooterUpgradesFile;
            p.weaponUpgrades.durationUpgradesLevels.level0 = 60f; // long enough for the fight
        });
        l.dragon.iceballShooter.GetComponent<IceballShootingAbility>().bullet.tag = "Bullet";
        return b;
    }

    // J32: the snake comes out, stops the camera and breaks the barricade, then flies with it; in its second phase the camera
    // stops and the counter shows its tail; each monkey shot down with the ice it gives drops a fireball, whose eating costs
    // the snake a segment; the last one kills it and the camera flies on.
    [Fact]
    public void SnakeLosesItsTailToEatenFireballsAndDies()
    {
        SnakeBossScript b = null;
        Box plank = null;
        var s = LevelScene.Load(l =>
        {
            plank = Body("Plank", Ahead(l, 12)).AddComponent<Box>();
            plank.boxExplode = l.Prefab("Splinters");
            plank.boxExplode.AddComponent<Animation>().clip = new AnimationClip("splinters", 0.3f);
            b = Snake(l, plank);
        });
        var counter = b.bossHpCounter.GetComponent<SnakeBossHpCounter>().textField;
        s.TakeOff();
        Assert.True(RunUntil(() => s.rig.CurrentCameraSpeed == 0f, 2f));
        Assert.True(RunUntil(() => plank == null, 2f));
        Assert.True(RunUntil(() => s.rig.CurrentCameraSpeed > 0f, 2f));
        Assert.True(RunUntil(() => b.bossHpCounter.activeSelf, 5f));
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        Assert.Equal("2", counter.text);
        Assert.True(RunUntil(() => GameObject.Find("IceWeapon(Clone)") != null, 3f));
        Assert.True(RunUntil(() => GameObject.Find("IceWeapon(Clone)") == null, 5f));
        s.Eat();
        Assert.True(RunUntil(() => counter.text == "1", 5f));
        Assert.True(RunUntil(() => b.deathSoundSource.activeSelf, 10f));
        Assert.False(b.bossHpCounter.activeSelf);
        Assert.Equal(1, b.snakeHeadAnimator.TriggerSetCount("die"));
        foreach (var state in new[] { "die", "dead" }) { b.snakeHeadAnimator.Play(state); Step(); } // the die clip plays out
        Assert.False(b.gameObject.activeSelf);
        Assert.Equal(5f, s.rig.CurrentCameraSpeed);
    }

    // J35: the ads dragon flies out with the first hint; at the booster stop the camera stops and the free fire dragons are
    // offered; bought, the booster sketch shows; closed, the destroy-all modal asks for the ring of fire (three charges given),
    // whose press ends it: the camera flies on and the wall is down.
    // J35 (mend): the ads dragon's hint bubble, counted, hidden within its black hole's cooldown, shown and counted again,
    // shows its black hole and price after the cooldown (they stayed hidden for good).
    [Fact]
    public void FeatureLevelTeachesTheRingOfFire()
    {
        FeatureLevelController f = null;
        BubbleHintController hint = null;
        Button ring = null;
        var s = LevelScene.Load(l =>
        {
            f = FeatureLevel(l);
            hint = Go("Hint").AddComponent<BubbleHintController>().Set(("countLabel", Add<Text>()), ("checkMark", Go("Check")), ("maxCount", 3));
            (hint.blackHoleObject, hint.jumpingPriceObject) = (Go("BlackHole"), Go("Price"));
            f.Set(("hints", new[] { hint }));
            Companions(l);
            Trigger(Ahead(l, 2)).triggerEvent.AddPersistentListener(f, "ShowBoosterTutor");
            ring = Wired(null, Add<RingOfFireBooster>(), "OnButtonClick");
        });
        Assert.True(RunUntil(() => f.bubbles[0].gameObject.activeSelf, 2f));
        s.TakeOff();
        Assert.True(RunUntil(() => f.boosterManagerUi.gameObject.activeSelf, 3f));
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        Assert.True(f.bubbles[1].gameObject.activeSelf && f.fireBoosterDragonInfoUi.clickableButton.interactable);
        Assert.Equal("3", f.fireBoosterDragonInfoUi.numberLeft.text);
        f.OnAllBoosterBought(); // the booster panel's event once the fire dragons are bought
        Assert.False(f.boosterManagerUi.gameObject.activeSelf);
        Assert.True(CloseSketch(f.Get<TutorialScetch>("tutorials")));
        Assert.True(f.destroyAllModal.gameObject.activeSelf);
        Assert.Equal(3, BoosterManager.Instance.FireWaveCharges);
        EventSystem.Click(ring.gameObject);
        Assert.True(RunUntil(() => !f.destroyAllModal.gameObject.activeSelf, 2f));
        Assert.Equal(5f, s.rig.CurrentCameraSpeed);
        Assert.False(f.stoppingWallForBoosterTutor.activeSelf);

        f.OnBlueDragonFlyComplete(0); // the ads dragon's fly clip's event shows the hint; the scene's events count, hide and show it
        hint.SetCount();
        Run(1f);
        hint.HideBubble();
        hint.ShowBubble();
        hint.SetCount();
        Assert.False(hint.blackHoleObject.activeSelf);
        Run(3.5f);
        Assert.True(hint.blackHoleObject.activeSelf && hint.jumpingPriceObject.activeSelf);
    }

    // J35: the cut scene's trigger stops the camera and plays the scene; at its end the shield pickup shows and the dragon
    // moves again; flown past the broken barricade, the cut scene goes out and the camera flies on.
    [Fact]
    public void FeatureCutSceneShowsTheShieldThenLetsTheDragonOn()
    {
        FeatureLevelController f = null;
        FeatureLevelCutScene c = null;
        var s = LevelScene.Load(l =>
        {
            f = FeatureLevel(l);
            c = Add<FeatureLevelCutScene>();
            c.animator = Add<Animator>(c.transform);
            c.animator.AddBehaviour("cutscene", ScriptableObject.CreateInstance<AnimatorOnStateExitSendMessage>());
            c.startCutSceneTrigger = Trigger(Ahead(l, 2));
            c.startCutSceneTrigger.triggerEvent.AddPersistentListener(c, "StartCutScene");
            c.playerPosition = At(Ahead(l, 3).x, 1);
            c.afterBarikadaDestroyedTrigger = Trigger(Ahead(l, 9));
            c.afterBarikadaDestroyedTrigger.GetComponent<BoxCollider2D>().size = new Vector2(1, 20);
            c.afterBarikadaDestroyedTrigger.triggerEvent.AddPersistentListener(c, "StopCutScene");
        });
        s.TakeOff();
        Assert.True(RunUntil(() => c.animator.IsTriggerSet("start"), 2f));
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        Run(1.6f);
        Assert.Equal(c.playerPosition.position.y, s.dragon.transform.position.y, 1);
        foreach (var state in new[] { "cutscene", "idle" }) { c.animator.Play(state); Step(); } // the cut scene plays out
        Assert.True(f.shieldPickup.activeSelf);
        EventSystem.PointerDown(s.touch.gameObject, new Vector2(500, 500));
        Run(0.2f);
        for (var x = 600; x < 2000 && !c.animator.IsTriggerSet("out"); x += 100) { EventSystem.PointerMove(new Vector2(x, 500)); Step(); }
        Assert.True(c.animator.IsTriggerSet("out"));
        Assert.Equal(5f, s.rig.GetTrueCameraSpeed());
    }

    // J35 rule: the feature level keeps the coins and gems it first began with; restarted, it puts them back, whatever the try changed.
    [Fact]
    public void FeatureLevelRestartPutsBackItsStartingWallet()
    {
        var wallet = CollectedResourcesManager.Instance;
        (wallet.CoinsCount, wallet.GemsCount) = (300, 5);
        var s = LevelScene.Load(l => FeatureLevel(l));
        (wallet.CoinsCount, wallet.GemsCount) = (900, 0);
        EventSystem.Click(s.pauseButton.gameObject);
        EventSystem.Click(s.restart.gameObject);
        s.transition.TransitionOutFinished(); // the out animation's event
        Step();
        Assert.True(LevelScene.Current != s);
        Assert.Equal((300, 5), (wallet.CoinsCount, wallet.GemsCount));
    }

    // A mountain guide (TutorialInMountain, TutorialLevelSelector): its finger, black hole and panel, pointed at the mountain's
    // cages, smith and timer, and an upgrade button; more sets the rest before it wakes.
    static T Guide<T>(Mountain m, System.Action<T> more = null) where T : MonoBehaviour
    {
        T t = null;
        Build(() =>
        {
            dynamic g = t = Ui<T>(typeof(T).Name);
            (g.panelParent, g.fingerTransform, g.blackHoleTransform) = (Go("Panel", t.transform, false), Rect("Finger", t.transform), Rect("Hole", t.transform));
            (g.fingerAnimator, g.upperBorder) = (Ui<Animator>("Finger", t.transform), Ui<Image>("Border", t.transform).rectTransform);
            (g.smithCageBreaker, g.cagesContent, g.cagesTargetPlace) = (m.Smith, m.Scroll.content, (RectTransform)m.Smith.dropZone.transform);
            (g.timerTarget, g.upgradeButtonPanel) = ((RectTransform)m.Smith.timerObject.transform, (RectTransform)Ui<Button>("UpgradePanel", t.transform).transform);
            g.upgradeButton = (RectTransform)Ui<ButtonEventTriggered>("Upgrade", t.transform).transform;
            more?.Invoke(t);
        });
        Step();
        return t;
    }

    // J35: in the mountain the finger shows the heart dragon's cage, the ads dragon holding back; dropped on the smith, the
    // finger goes to the timer; sped up and the dragon flown to its hill, it shows the upgrade button, whose press ends the
    // tutorial: the exit button and scrolling come back.
    [Fact]
    public void MountainTutorialWalksThroughCageTimerAndUpgrade()
    {
        SaveCages(Cage(CageType.MASTER_HEART_1));
        var m = BuildMountain(false, CageType.MASTER_HEART_1);
        var t = Guide<TutorialInMountain>(m, g =>
        {
            var ads = Ui<AdsDragonBehavior>("AdsDragon").With(d => (d.breakerCenter, d.breakerLeft) = (m.Smith, m.LeftSmith));
            ads.gameObject.AddComponent<Animator>();
            (g.protectPanel, g.exitButton, g.adsDragon) = (Rect("Protect", g.transform).gameObject, Ui<Button>("Exit"), ads);
            (g.horizontalScrolToDisableWhileTotor, g.horizontalScrolSnapToDisableWhileTotor) = (m.Scroll.GetComponent<ScrollRect>(), m.Scroll);
        });
        var (cage, ads, exit) = (CagesIn(m.Scroll.content).Single(), t.adsDragon, t.exitButton.gameObject);
        Assert.False(exit.activeSelf);
        m.Transition.TransitionInFinished(); // the transition's In clip event
        Assert.True(RunUntil(() => t.panelParent.activeSelf, 1f));
        Assert.Equal(cage.transform.position, t.fingerTransform.position);
        Assert.False(m.Scroll.canScroll);
        Drop(cage, m.Smith);
        Step();
        Assert.Equal(m.Smith.timerObject.transform.position, t.blackHoleTransform.position);
        Assert.False(ads.GetComponent<Animator>().GetBool("CanHelp"));
        SpeedUp(m.Smith);
        Step();
        Assert.False(t.panelParent.activeSelf);
        cage.CageBroken(); // the Crack clip's events
        cage.MoveToLevel();
        Assert.True(RunUntil(() => t.panelParent.activeSelf, 3f));
        Assert.Equal(t.upgradeButton.position, t.blackHoleTransform.position);
        EventSystem.PointerDown(t.upgradeButton.gameObject, default);
        Assert.True(t == null);
        Assert.True(!ads.ignoreTimerForTutorial && m.Scroll.canScroll);
        Assert.True(exit.activeSelf);
    }

    // J35: the hill tutorial points at the first plain cage (its bonus raised to 1000) and keeps its flag; that cage dropped,
    // it points at the second (2500) two seconds later and keeps the next flag.
    [Fact]
    public void HillTutorialRaisesThePlainCagesBonus()
    {
        SaveCages(Cage(CageType.DEFAULT), Cage(CageType.DEFAULT));
        var m = BuildMountain(false, CageType.DEFAULT);
        var t = Guide<TutorialLevelSelector>(m, g => g.secondLevelButton = g.targetObject = g.backButton = Rect("Other"));
        var cages = CagesIn(m.Scroll.content);
        m.Transition.TransitionInFinished(); // the transition's In clip event
        Assert.True(RunUntil(() => t.panelParent.activeSelf, 1f));
        Assert.Equal(1, PlayerPrefs.GetInt("BlackHoleFirstHill"));
        Assert.Equal(cages[0].transform.position, t.fingerTransform.position);
        Assert.Equal(1000, cages[0].coinsBonus);
        Drop(cages[0], m.Smith);
        Step();
        Assert.False(t.panelParent.activeSelf);
        Run(1.9f);
        Assert.False(t.panelParent.activeSelf);
        Assert.True(RunUntil(() => t.panelParent.activeSelf, 0.3f));
        Assert.Equal(1, PlayerPrefs.GetInt("BlackHoleSecondHill"));
        Assert.Equal(2500, cages[1].coinsBonus);
    }

    static (MapScene, LevelSelectorTutorial, GameObject[]) OpenMapTutorial(string level)
    {
        (MapScene map, LevelSelectorTutorial t) = (null, null);
        ChaptersManager.Instance.LockChapters();
        LevelsManager.Instance.LockLevels();
        BuildList((LevelScene.Map, () => { Sounds(); map = MapScene.Build(); t = MapTutorial(map); }), (level, null));
        UnityEngine.SceneManagement.SceneManager.LoadScene(LevelScene.Map);
        Step();
        return (map, t, t.Get<GameObject[]>("modals"));
    }

    // J35: before the first level the map hides the mountain and locks the level buttons; after the transition the princess
    // flies away, then the first modal shows; tapping level 1 opens the pre-level modal, whose play keeps the step and plays it.
    [Fact]
    public void MapTutorialLeadsToTheFirstLevel()
    {
        var (map, t, modals) = OpenMapTutorial(LevelScene.Name);
        var level = map.Level(1, 1).gameObject;
        Assert.True(map.mountain == null);
        Assert.False(level.GetComponent<Button>().interactable || modals.Any(o => o.activeSelf));
        map.transition.TransitionInFinished(); // the transition's In clip event
        var sketch = Object.FindObjectOfType<PrincessFlyAwaySketch>();
        foreach (var state in new[] { "fly", "gone" }) { sketch.animator.Play(state); Step(); } // the princess flies away
        Assert.True(modals[1].activeSelf && sketch == null);
        EventSystem.Click(modals[1].GetComponentInChildren<Button>().gameObject);
        EventSystem.Click(level);
        Assert.True(modals[2].activeSelf && !modals[1].activeSelf && !map.missions.gameObject.activeSelf);
        EventSystem.Click(modals[2].GetComponentInChildren<Button>().gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.TutorLevelSelectorBeforeFirstLevelComplete));
        Assert.True(RunUntil(() => ActiveScene == LevelScene.Name, 2f));
    }

    // J35: back from the first level the medal modal shows and the won medal waits on screen till it is closed; then it reaches
    // the gates, the finger shows level 2, whose tap opens the pre-level modal; play keeps the next step and plays level 2.
    [Fact]
    public void MapTutorialHoldsTheMedalThenLeadsToTheSecondLevel()
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.TutorLevelSelectorBeforeFirstLevelComplete, 1);
        (LevelSettings.Instance.levelNameToLoad, LevelSettings.Instance.levelName) = ("level_A1.1", "1-1");
        PlayerPrefs.SetInt("level_A1.1IsUndamagedCompleted", 1);
        CollectedResourcesManager.Instance.medalsToAdd.Add(2);
        LevelsManager.Instance.LockLevels();
        LevelsManager.Instance.UnlockLevel(1, 2, 0);
        var (map, t, modals) = OpenMapTutorial("level_A1.2");
        var finger = t.Get<GameObject>("secondLevelFinger");
        map.transition.TransitionInFinished(); // the transition's In clip event
        Assert.True(modals[3].activeSelf);
        Run(2f);
        Assert.False(map.Gear(1, 0).enabled || finger.activeSelf);
        EventSystem.Click(modals[3].GetComponentInChildren<Button>().gameObject);
        Assert.True(RunUntil(() => finger.activeSelf, 3f));
        Assert.True(map.Gear(1, 0).enabled);
        EventSystem.Click(map.Level(1, 2).gameObject);
        Assert.True(modals[2].activeSelf && !finger.activeSelf);
        EventSystem.Click(modals[2].GetComponentInChildren<Button>().gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.TutorLevelSelectorBeforeSecondLevelComplete));
        Assert.True(RunUntil(() => ActiveScene == "level_A1.2", 2f));
    }
}
