// J31-J35: in-level boosters, bosses, bonus levels, gesture obstacles and tutorials.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static BossScene;
using static UnityEngine.EngineHost;

public class BoosterBossTutorialTests : GameTest
{
    static void LiftFinger(LevelScene s)
    {
        var at = new Vector2(500, 500);
        EventSystem.PointerDown(s.touch.gameObject, at);
        Run(0.3f);
        EventSystem.PointerUp(s.touch.gameObject, at);
        Run(1.2f);
    }

    static void Press(GameObject booster) => EventSystem.Click(booster.GetComponent<BoosterButtonUi>().buttonImageBack.gameObject);
    static void BulletFireballs(LevelScene l) => l.dragon.fireballShooter.GetComponent<FireballShootingAbility>().bulletsForEachUpgradeLevel[0].tag = "Bullet";
    static Vector3 Ahead(LevelScene s, float x) => s.dragon.transform.position + new Vector3(x, 0);

    static void GiveFireball(LevelScene s)
    {
        Body("Pickup", s.dragon.transform.position).AddComponent<FireballPickUp>();
        Run(0.1f);
        s.Eat();
    }

    // J31 (mend): with fury alone unlocked, the lifted finger slows time and opens the window by the dragon; fury spends its charge,
    // time runs again.
    [Fact]
    public void LiftedFingerOpensTheFuryWindow()
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.FuryUnlocked, 1);
        CharacterBoostersCanvas w = null;
        var s = LevelScene.Load(l => w = BoosterWindow());
        BoosterManager.Instance.FuryCharges = 1;
        s.TakeOff();
        LiftFinger(s);
        Assert.Equal(s.dragon.transform.position, w.transform.position); // the window keeps by the dragon
        Assert.True(w.furyBoostParent.activeSelf && w.panelWithText.activeSelf);
        Assert.False(w.ringOfFireBoostParent.activeSelf);
        Assert.InRange(Time.timeScale, 0.25f, 0.5f);
        Press(w.furyBoostParent);
        Step();
        Assert.Equal(0, BoosterManager.Instance.FuryCharges);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(w.furyBoostParent.activeSelf || w.panelWithText.activeSelf);
    }

    // J31 (mend): its charges alone open the window; a ring from it hits the monkeys on screen, spends its charge, and the
    // companion dragon goes off in rage.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RingBoosterHitsTheMonkeysOnScreen(bool fire)
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.FireWaveUnlocked, 1);
        CharacterBoostersCanvas w = null;
        MonkeyBehaviour monkey = null;
        Companions mates = null;
        var s = LevelScene.Load(l =>
        {
            w = BoosterWindow();
            mates = Companions(l);
            var fx = Go("RingFx", null, false);
            if (fire) Add<RingOfFireShooter>(l.dragon.transform).With(r => { r.maxRadius = 8; r.time = 0.5f; r.visualization = fx; });
            else Add<RingOfIceShooter>(l.dragon.transform).With(r => { r.maxRadius = 8; r.time = 0.5f; r.visualization = fx; });
            monkey = Body("Monkey", new Vector3(1, 1)).AddComponent<MonkeyBehaviour>();
            monkey.monkeyAnimator = monkey.gameObject.AddComponent<Animator>();
            monkey.monkeyAnimator.AddBehaviour("Die", ScriptableObject.CreateInstance<DisableMonkey>());
        });
        var b = BoosterManager.Instance.With(m => { m.FireWaveCharges = fire ? 1 : 0; m.IceWaveCharges = fire ? 0 : 1; });
        Companions.ActivateNewDragon(); // the companion bought on the booster panel joins
        s.TakeOff();
        LiftFinger(s);
        Press(fire ? w.ringOfFireBoostParent : w.ringOfIceBoostParent);
        Run(1f);
        Assert.Equal(0, b.FireWaveCharges + b.IceWaveCharges);
        Assert.Equal(1, monkey.monkeyAnimator.TriggerSetCount("Die"));
        Assert.Contains((fire ? "BUsefire(" : "BUseice(") + LevelScene.Name + ")", Amplitude.Instance.Events);
        Assert.False(mates.dragons[0].activeSelf);
    }

    // J31: the stone dragon bought before take-off puts a stone heart on the HUD; it takes the next hit instead of a heart.
    [Fact]
    public void StoneHeartTakesTheNextHit()
    {
        CollectedResourcesManager.Instance.CoinsCount = 1000;
        BoosterManagerUI panel = null;
        var s = LevelScene.Load(l => { l.startBoosters.SetActive(true); panel = BoosterPanel(l.startBoosters.transform); });
        EventSystem.Click(panel.stoneDragonInfoUi.clickableButton.gameObject);
        Run(1.1f);
        Assert.Equal(700, CollectedResourcesManager.Instance.CoinsCount);
        Assert.True(s.heartFronts[0].GetComponent<Animation>().IsPlaying("UI_stoneHeart_in"));
        s.TakeOff();
        s.dragon.ChangeHp(-1);
        Run(0.5f);
        Assert.Equal(1, s.dragon.currentHp);
        Assert.False(s.hearts.shieldHearts[0].activeSelf);
    }

    // J32 (mend): the iron boss comes out and stops the camera; its flame patterns wrap round two mines and go on; the fireball
    // it drops lets the dragon shoot it down, and the camera flies on at its own speed.
    [Fact]
    public void IronBossFlamesGoOnTillFireballsBringItDown()
    {
        IronBossScript boss = null;
        var s = LevelScene.Load(l => { BulletFireballs(l); boss = IronBoss(l, 2); });
        s.TakeOff();
        Assert.True(RunUntil(() => boss.mines.activeSelf, 2f));
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        Run(4f);
        Assert.All(boss.minesObjects, m => Assert.InRange(m.GetComponent<Animator>().TriggerSetCount("StartFire"), 7, 20));
        s.Eat();
        Assert.True(RunUntil(() => !boss.gameObject.activeSelf, 5f));
        Assert.Equal(5f, s.rig.CurrentCameraSpeed);
    }

    // J32 (mend): the Goliath stops the camera; its cannon monkey shot, it flies up and drops boxes; the boxes the wall removes
    // no longer fill the on-screen limit, so the drops go on; its bomber shot down, the camera flies on.
    [Fact]
    public void GoliathDropsGoOnTillItsBomberFalls()
    {
        var drop = new AudioClip("boxDrop", 100f);
        GoliathController goliath = null;
        var s = LevelScene.Load(l => { BulletFireballs(l); goliath = Goliath(l, drop); });
        s.TakeOff();
        Run(1.5f);
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        goliath.monkeys[0].monkeyTower.monkey.ChangeHealth(10); // the dragon's shots empty the monkey's health
        Assert.True(RunUntil(() => goliath.bomberPlane.hpBar.gameObject.activeSelf, 5f));
        Run(1.5f);
        Assert.InRange(Object.FindObjectsOfType<AudioSource>().Count(a => a.clip == drop), 7, 30);
        GiveFireball(s);
        Assert.True(RunUntil(() => goliath == null, 5f));
        Assert.Equal(5f, s.rig.CurrentCameraSpeed);
    }

    // J32: the jungle boss throws barrels and shoots once the dragon is in range; bullets count its health down on its text,
    // start its missiles at 3 and kill it.
    [Fact]
    public void JungleBossShootsTillBulletsKillIt()
    {
        BossMovement boss = null;
        Text health = null;
        var s = LevelScene.Load(l =>
        {
            var gun = Body("Gun", Ahead(l, 2)).AddComponent<BossShooter>().With(g => { g.bullet = g.bariel = Thing<SpriteRenderer>(l, "Shot"); g.coolDown = 0.5f; });
            gun.spawnPoint = gun.barielSpawnPoint = gun.transform;
            gun.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            boss = Body("Boss", Ahead(l, 20), size: 3).AddComponent<BossMovement>();
            boss.GetComponent<BoxCollider2D>().isTrigger = false;
            boss.points = new[] { At(15, 0), At(15, 1) };
            boss.healthBar = health = Add<Text>();
            boss.health = 4;
            boss.shoot = gun;
            boss.land = Add<LandMissalesBehav>().With(m => { m.misseles = l.Prefab("Missile"); m.points = Enumerable.Range(0, 5).Select(i => At(i, -4)).ToArray(); });
        });
        BulletFireballs(s);
        s.TakeOff();
        Run(1f);
        Assert.InRange(GameObject.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Shot(Clone)"), 3, 6);
        GiveFireball(s);
        Assert.True(RunUntil(() => boss == null, 4f));
        Assert.Equal("0", health.text);
        Assert.NotNull(GameObject.Find("Missile(Clone)"));
    }

    // J33: surviving each key's time after fly-up earns the key; all three end the bonus level happily.
    [Fact]
    public void SurvivingEarnsTheKeys()
    {
        BonusLevelController bonus = null;
        var s = LevelScene.Load(l =>
        {
            bonus = Add<BonusLevelController>();
            bonus.keysParent = Go("Keys").GetComponent<RectTransform>();
            bonus.startPointForKeys = Go("KeysStart").GetComponent<RectTransform>();
            bonus.positiveLevelEnd = l.positiveEnd;
            foreach (var k in new[] { bonus.firstKeySettings, bonus.secondKeySettings, bonus.thirdKeySettings })
            {
                k.times = new[] { 1f };
                k.timerObjects = Go("Key", bonus.keysParent);
                k.progressImage = Add<Image>(k.timerObjects.transform);
                k.progressImage.gameObject.AddComponent<Animator>().enabled = false;
            }
        });
        s.TakeOff();
        Run(1.1f);
        Assert.Equal(1, CollectedResourcesManager.Instance.keysToAdd);
        Assert.True(RunUntil(() => s.positiveEnd.activeSelf, 2.5f));
        Assert.Equal(3, CollectedResourcesManager.Instance.keysToAdd);
        Assert.Equal(3, PlayerPrefs.GetInt("KeysCollectedInLevel" + LevelScene.Name));
    }

    // J33 (mend): the bonus Goliath walks in at fly-up; its cannon pattern done, it retreats and its bomber makes a run;
    // the bombing sound stops with the bombing instead of playing on through the fly-down.
    [Fact]
    public void BonusBomberSoundStopsWithTheBombing()
    {
        var loop = new AudioClip("bombing", 0.2f);
        BonusLevelGoliath g = null;
        var s = LevelScene.Load(l =>
        {
            var x = l.dragon.transform.position.x;
            g = Add<BonusLevelGoliath>();
            g.body = Go("Body", g.transform).transform.With(b => b.position = new Vector3(x + 16, 0));
            g.goliathAnimator = Walker(g.body);
            g.generalAnimator = General(g.body);
            g.leftPoint.pointTransform = At(x + 8, 0);
            g.rightPoint.pointTransform = At(x + 10, 0);
            g.firstPhaseRetreatPoint = At(x + 16, 0);
            g.moveOnScreenTimeTime = 0.5f;
            g.numberOfPatternsBeforeRetreat = 1;
            g.shooterController = Add<BonusLevelCannonsShooter>();
            g.shooterController.patterns = new[] { ScriptableObject.CreateInstance<PatternForTowerShooting>().With(p => p.delayBeforePatternStart = 0.2f) };
            var b = g.bomber = Add<BonusLevelBomber>();
            b.audioSource = b.gameObject.AddComponent<AudioSource>();
            b.bombingLoopSound = loop;
            b.flyUpPoint = At(x + 12, 4);
            b.flyDownPoint = At(x + 12, -6);
            b.sideToSideBombingSettings.With(o => { o.positionPoints = new[] { At(x + 4, 4), At(x + 10, 4) }; o.flyUpSpeed = 5f; o.bombingTime = 1f; });
        });
        var heard = new HashSet<AudioSource>();
        bool Hear(bool done) { heard.UnionWith(Object.FindObjectsOfType<AudioSource>().Where(a => a.clip == loop)); return done; }
        s.TakeOff();
        Assert.True(RunUntil(() => Hear(heard.Count > 0), 8f));
        RunUntil(() => Hear(false), 1.05f);
        var bombed = heard.Count;
        Assert.InRange(bombed, 4, 7);
        Assert.True(RunUntil(() => Hear(!g.bomber.gameObject.activeSelf), 5f));
        Assert.Equal(bombed, heard.Count);
    }

    // J34 (mend): the obstacle stops the camera and opens the draw panel; the gesture drawn clears it, not the next
    // obstacle asking the same gesture, and the camera flies on at its true speed, not at the sped-up one.
    [Fact]
    public void DrawnGestureClearsTheObstacle()
    {
        DrawObstacle o = null, next = null;
        DrawPanel p = null;
        GestureBehaviour g = null;
        DrawObstacle Obstacle(LevelScene l, float x)
        {
            var d = Add<SpriteRenderer>().gameObject.AddComponent<DrawObstacle>();
            d.iconSprite = d.GetComponent<SpriteRenderer>();
            d.gesturePrefab = Add<GesturePrefab>().With(v => v.gestureName = "V");
            d.trigger = Trigger(Ahead(l, x));
            d.trigger.GetComponent<BoxCollider2D>().size = new Vector2(1, 20);
            return d;
        }
        var s = LevelScene.Load(l =>
        {
            p = Add<DrawPanel>().With(d => d.panel = Go("DrawPanel", d.transform, false));
            g = Add<GestureBehaviour>();
            g.AddTemplate("V", new Vector2(0, 1), new Vector2(0.5f, 0), new Vector2(1, 1));
            (o, next) = (Obstacle(l, 22), Obstacle(l, 60));
        });
        s.TakeOff();
        EventSystem.PointerDown(s.touch.gameObject, new Vector2(500, 500));
        Run(0.2f);
        EventSystem.PointerMove(new Vector2(3000, 500));
        Run(0.5f);
        Assert.True(RunUntil(() => p.panel.activeSelf, 5f));
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        g.Draw(new Vector2(0, 10), new Vector2(2, 5), new Vector2(5, 0.5f), new Vector2(8, 5), new Vector2(10, 10));
        Step();
        Assert.False(p.panel.activeSelf || o != null);
        Assert.True(next != null); // the next obstacle asking the same gesture waits to be reached
        Assert.Equal(5f, s.rig.GetTrueCameraSpeed());
    }

    static TriggerObject Away() => Trigger(new Vector3(500, 500));

    // J35: the first level stops for the control sketch at take-off; closed, the camera flies on and the shield hint shows till the shield is picked.
    [Fact]
    public void FirstLevelShowsControlsThenTheShieldHint()
    {
        TutorialZeroLevelMainScript t = null;
        var s = LevelScene.Load(l => t = Add<TutorialZeroLevelMainScript>().With(z =>
        {
            z.tutorialSketch = Sketch();
            z.getAbilityModal = Go("GetAbility", null, false).AddComponent<TutorialModal>();
            z.arrowOnShieldPickUp = Go("Arrow", null, false);
            z.startPickupObject = z.boxesRoomPickUpObject = Go("Pickup");
            z.collectCoinsTrigger = z.collectCoinsCameraStopTrigger = z.collectBoxesCameraStopTrigger = z.collectDragonsCameraStopTrigger = Away();
        }));
        s.TakeOff();
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        Assert.True(CloseSketch(t.tutorialSketch));
        Assert.Equal(5f, s.rig.CurrentCameraSpeed);
        Assert.True(t.getAbilityModal.gameObject.activeSelf && t.arrowOnShieldPickUp.activeSelf);
        Body("Shield", s.dragon.transform.position).AddComponent<ShieldPickUp>();
        Run(1.2f);
        Assert.False(t.arrowOnShieldPickUp.activeSelf || t.getAbilityModal.gameObject.activeSelf);
    }

    // J35: the danger trigger stops the camera for the danger sketch; closed, the camera flies on and the shown flag is kept.
    [Fact]
    public void DangerSketchKeepsItsFlag()
    {
        TutorialFirstLevelMainScript t = null;
        var s = LevelScene.Load(l => t = Add<TutorialFirstLevelMainScript>().With(f =>
        {
            f.tutorialSketch = Sketch();
            f.dangerTrigger = Trigger(Ahead(l, 2));
            f.saveDragonTrigger = f.fireballTrigger = Away();
            f.dragonToSaveInRoom = Add<AudioSource>().gameObject.AddComponent<DragonSave>();
        }));
        s.TakeOff();
        Assert.True(RunUntil(() => t.tutorialSketch.gameObject.activeSelf, 1f));
        Assert.Equal(0f, s.rig.CurrentCameraSpeed);
        Assert.True(CloseSketch(t.tutorialSketch));
        Assert.Equal(5f, s.rig.CurrentCameraSpeed);
        Assert.Equal(1, PlayerPrefs.GetInt("DangerTutorialShown"));
    }

    // J35: with the fire dragon rescued and opened, the second level shows the booster sketch and keeps its flag; closed, the arrow shows.
    [Fact]
    public void BoosterHintShowsWhenTheFireDragonIsOpened()
    {
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(new Dictionary<string, List<DragonCageInfo>>
            { { "level_A1.1", new List<DragonCageInfo> { new DragonCageInfo { cageType = CageType.WARRIOR_FIREBALL, isSaved = 1, isOpened = 1 } } } }));
        TutorialSecondLevelMainScript t = null;
        LevelScene.Load(l => t = Add<TutorialSecondLevelMainScript>().With(h => { h.tutorialSketch = Sketch(); h.boosterArrow = Go("Arrow"); }));
        Assert.True(CloseSketch(t.tutorialSketch));
        Assert.True(t.boosterArrow.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("BoosterBuyTutorialShown"));
    }

    // J35: after the map zooms to the gates the gates sketch shows; closed, its flag keeps it from showing again.
    [Fact]
    public void GatesSketchShowsOnce()
    {
        TutorialForGatesInMap t = null;
        Build(() => { Sounds(); t = Add<TutorialForGatesInMap>().With(g => g.tutorialScetch = Sketch()); });
        t.ShowGatesTutorialAfterZoom();
        Assert.True(CloseSketch(t.tutorialScetch));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorForGatesInMapComplete"));
        t.ShowGatesTutorialAfterZoom();
        Run(1f);
        Assert.False(t.tutorialScetch.gameObject.activeSelf);
    }

    // J35: on the mountain the princess shows after the transition; the ads dragon's rescue starts the kidnap, whose end
    // keeps the flag and leaves for the map.
    [Fact]
    public void PrincessKidnapEndsTheMountainTutorial()
    {
        TutorialFullMountain t = null;
        BuildList((LevelScene.Map, null));
        Build(() => t = Add<Camera>().With(c => c.tag = "MainCamera").gameObject.AddComponent<TutorialFullMountain>().With(m =>
        {
            m.princess = Go("Princess");
            m.princessSiluet = Go("Siluet");
            m.princessAnimatorcoController = Add<Animator>().gameObject.AddComponent<PrincessKidnapAnimationsController>();
            m.princessAnimatorcoController.animator = m.princessAnimatorcoController.GetComponent<Animator>();
            m.transition = Add<Animator>().gameObject.AddComponent<Transition>().With(x => x.outAnimation = new AnimationClip("out", 0.5f));
            m.nextSceneToLoadName = LevelScene.Map;
        }));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorLevelComplete"));
        Run(0.8f);
        Assert.True(t.princess.activeSelf && !t.princessSiluet.activeSelf);
        ((System.Action)typeof(AdsDragomTutorialBehaviour).GetField("ResqueStarted", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))(); // the ads dragon's rescue button
        Assert.Equal(1, t.princessAnimatorcoController.animator.TriggerSetCount("startKidnap"));
        t.princessAnimatorcoController.OnEndAnimation(); // the kidnap clip's last event
        Run(0.6f);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorFullMountainSavePrincesseComplete"));
        Assert.Equal(LevelScene.Map, ActiveScene);
    }
}
