// Builders of the booster, boss and tutorial tests: objects set as their scenes set them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class BossScene
{
    /// <summary>
    /// Builds every object with a RectTransform so the same helper can make UI and world objects.
    /// The parent is set with worldPositionStays false, so the child keeps its local values rather
    /// than its world position. When active is false the object and anything added to it later stay
    /// inactive until a test turns it on.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Names the new object after the component type, so Add&lt;Button&gt;() makes an object called
    /// "Button" with a Button on it.
    /// </summary>
    public static T Add<T>(Transform parent = null) where T : Component => Go(typeof(T).Name, parent).AddComponent<T>();
    /// <summary>
    /// Runs the setter on the object and returns that same object, which lets the builders below
    /// set fields inside one expression.
    /// </summary>
    public static T With<T>(this T o, Action<T> set) { set(o); return o; }
    /// <summary>
    /// A bare marker at world position (x, y, 0) with no parent. The builders use it for spawn and
    /// path points.
    /// </summary>
    public static Transform At(float x, float y) => Go("Point").transform.With(t => t.position = new Vector3(x, y));

    // A kinematic body with a trigger box, so that it meets other triggers.
    public static GameObject Body(string name, Vector3 pos, Transform parent = null, string tag = "Untagged", float size = 1f)
    {
        // The size scales a unit box, so size 4 gives a 4 by 4 trigger. The kinematic body is not
        // pulled by gravity, and its trigger still reports contacts.
        var go = Go(name, parent);
        go.transform.position = pos;
        go.tag = tag;
        go.AddComponent<BoxCollider2D>().With(b => { b.isTrigger = true; b.size = Vector2.one * size; });
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return go;
    }

    public static TriggerObject Trigger(Vector3 pos, Transform parent = null) => Body("Trigger", pos, parent).AddComponent<TriggerObject>();

    /// <summary>
    /// Puts the object at the origin under the scene's prefabs parent and returns the GameObject.
    /// Callers that need the component fetch it again with GetComponent.
    /// </summary>
    public static GameObject Thing<T>(LevelScene s, string name) where T : Component => Body(name, default, s.prefabs).AddComponent<T>().gameObject;

    /// <summary>
    /// Registers the named method of target as a persistent click listener, together with arg when
    /// one is given.
    /// </summary>
    public static Button ButtonTo(Transform parent, UnityEngine.Object target, string method, object arg = null) =>
        Add<Button>(parent).With(b => b.onClick.AddPersistentListener(target, method, arg));

        public static T Clips<T>(this T c) where T : Component
    {
        // Uses reflection over the public fields of the static type T. Each field typed
        // AnimationClip gets a new clip named after that field, with 0.3f as its second argument.
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(AnimationClip))) f.SetValue(c, new AnimationClip(f.Name, 0.3f));
        return c;
    }

    /// <summary>
    /// The Animator sits on the same object as the GoliathAnimator and is assigned to its animator
    /// field.
    /// </summary>
    public static GoliathAnimator Walker(Transform body) => Add<GoliathAnimator>(body).With(a => a.animator = a.gameObject.AddComponent<Animator>());
    public static GoliathGeneralAnimator General(Transform body) => Add<GoliathGeneralAnimator>(body).With(a => a.animator = a.gameObject.AddComponent<Animator>());
    static IronBossHpBar HpBar(Transform parent) => Add<IronBossHpBar>(parent).With(b => b.hpBarImage = Add<Image>(b.transform));

    public static CharacterBoostersCanvas BoosterWindow()
    {
        // Creates a TouchTimeManager at the root first, with an inactive "SlowMo" object as its
        // colorForSlowMo.
        Add<TouchTimeManager>().colorForSlowMo = Go("SlowMo", null, false);
        var w = Add<CharacterBoostersCanvas>();
        // All three boosters live on the window's own object. Each one gets its own button UI
        // beneath it.
        w.furyBoostParent = BoosterButton(w.gameObject.AddComponent<FuryBooster>());
        w.ringOfFireBoostParent = BoosterButton(w.gameObject.AddComponent<RingOfFireBooster>());
        w.ringOfIceBoostParent = BoosterButton(w.gameObject.AddComponent<RingOfIceBooster>());
        w.panelWithText = Go("Text", w.transform, false);
        return w;
    }

    static GameObject BoosterButton(MonoBehaviour booster)
    {
        // The button UI starts inactive. Clicks on the back image go to the booster's
        // OnButtonClick method.
        var ui = Go("Booster", booster.transform, false).AddComponent<BoosterButtonUi>();
        ui.buttonImage = Add<Image>(ui.transform);
        ui.buttonImageBack = Add<Image>(ui.transform);
        ui.buttonImageBack.gameObject.AddComponent<Button>().onClick.AddPersistentListener(booster, "OnButtonClick");
        return ui.gameObject;
    }

    // The booster panel before take-off, its four dragons on ropes.
    public static BoosterManagerUI BoosterPanel(Transform parent)
    {
        var ui = Add<BoosterManagerUI>(parent);
        ui.totalCoinsText = Add<Text>(ui.transform);
        ui.activateAllBoosterFromStart = true;
        // One BoosterInfoUI object is assigned to all three booster fields.
        ui.heartShieldBooster = ui.furyBooster = ui.fireWaveBooster = Info(ui);
        // The fire and ice slots use the base dragon type, while stone and electro use their own
        // subclasses.
        ui.fireDragonInfoUi = Dragon<BoosterDragonInfoUi>(ui);
        ui.stoneDragonInfoUi = Dragon<StoneBoosterDragonInfoUi>(ui);
        ui.electroDragonInfoUi = Dragon<ElectroBoosterDragonInfoUi>(ui);
        ui.iceDragonInfoUi = Dragon<BoosterDragonInfoUi>(ui);
        return ui;
    }

    static BoosterInfoUI Info(BoosterManagerUI ui) => Add<BoosterInfoUI>(ui.transform).With(i =>
    {
        i.boosterCostText = Add<Text>(i.transform);
        i.boosterBuyButton = Add<Button>(i.transform);
        i.boughtStatsImage = Add<Image>(i.transform);
    });

    static T Dragon<T>(BoosterManagerUI ui) where T : BoosterDragonInfoUi => Add<T>(ui.transform).With(d =>
    {
        d.boosterPrice = Add<Text>(d.transform);
        d.numberLeft = Add<Text>(d.transform);
        d.animationObject = d.gameObject.AddComponent<Animator>();
        d.animationEvents = d.gameObject.AddComponent<BoosterPanelDragonRope>();
        // Clicking a dragon calls BuyButtonDragonClick on the panel, with that dragon registered
        // as the argument.
        d.clickableButton = ButtonTo(d.transform, ui, "BuyButtonDragonClick", d);
    });

    // The companion slot beside the dragon; it plays its rage clip when a ring goes off.
    public static Companions Companions(LevelScene s)
    {
        var c = Add<Companions>(s.rig.transform);
        c.fireBoosterDragonPrefab = c.iceBoosterDragonPrefab = s.Prefab("CompanionDragon");
        // The companion list holds a single Animation. Its clip is named "rage" but is added under
        // the key "FireCompanion_rage".
        c.dragons = new[] { Add<Animation>(c.transform).With(a => a.AddClip(new AnimationClip("rage", 0.5f), "FireCompanion_rage")).gameObject };
        return c;
    }

    // The iron boss ahead, its come-out and camera-stop triggers in the dragon's way, mines below, a fireball to drop.
    public static IronBossScript IronBoss(LevelScene s, int mines)
    {
        // Positions are taken from the dragon's position. With the dragon at (0, 0), the body is
        // at (9, 0), the trigger at (1.5, 0) and the second-phase point at (6, 0). At keeps y at 0
        // whatever the dragon's height.
        var at = s.dragon.transform.position;
        var b = Add<IronBossScript>();
        b.cameraParent = s.rig.transform;
        b.mainCamera = s.rig;
        b.ironBossBody = Go("Body", b.transform).transform.With(t => t.position = at + new Vector3(9, 0));
        b.secondPhasePoints.Add(At(at.x + 6, 0));
        // One trigger serves as both the come-out trigger and the camera-stop trigger.
        b.comeOuTriggerObject = b.cameraStopTriggerObject = Trigger(at + new Vector3(1.5f, 0));
        b.phaseOneCollider = Add<ColliderObject>(b.ironBossBody);
        // The phase-two collider is a 4 by 4 trigger, a child of the boss body, placed at the
        // body's position.
        b.phaseTwoCollider = Body("PhaseTwo", b.ironBossBody.position, b.ironBossBody, size: 4).AddComponent<TriggerObject>();
        // The third-phase damager and listener share one trigger placed at (500, 500), well away
        // from the other objects.
        b.thirdPhaseColliderDamager = b.thirdPhaseColliderDamagListener = Trigger(new Vector3(500, 500));
        b.attackSign = Go("AttackSign", b.transform);
        b.ironBossHpBarObject = HpBar(b.transform);
        // The Animator and the animation controller share a new child of the body. Clips() fills
        // the controller's AnimationClip fields.
        var anim = b.animationController = Add<Animator>(b.ironBossBody).gameObject.AddComponent<IronBossAnimationController>().Clips();
        anim.ironBossSounds = anim.gameObject.AddComponent<IronBossSounds>();
        anim.ironBossSounds.thrower = anim.ironBossSounds.explode = Add<AudioSource>(anim.transform);
        // The mines parent starts inactive, so every mine under it starts hidden.
        b.mines = Go("Mines", b.transform, false);
        for (var i = 0; i < mines; i++)
        {
            var m = Add<AudioSource>(b.mines.transform).gameObject.AddComponent<IronBossMine>();
            // Mine i sits at x offset 2 + 3i and y offset -4, so with the dragon at the origin the
            // first two mines are at (2, -4) and (5, -4).
            m.transform.position = at + new Vector3(2 + 3 * i, -4);
            m.gameObject.AddComponent<Animator>();
            m.fireCollider = m.gameObject.AddComponent<BoxCollider2D>();
            m.fireParcticleSystem = m.gameObject.AddComponent<ParticleSystem>();
            b.minesObjects.Add(m);
        }
        b.collectables = At(at.x + 3, 3).gameObject;
        b.weaponForSecondPhase = Thing<FireballPickUp>(s, "FireballWeapon");
        // The cooldowns and the sleep are set to small values, and the boss starts with 12 HP.
        b.flamesBurstCoolDown = b.flamesBetweenPatternsCoolDown = 0.1f;
        b.sleepBeforeSecondPhase = 0.5f;
        b.currentHp = 12;
        return b;
    }

    // The Goliath ahead with one cannon monkey, its bomber, box drops over the box-destroying wall and a greeting trigger.
    public static GoliathController Goliath(LevelScene s, AudioClip boxDrop)
    {
        var at = s.dragon.transform.position;
        var g = Add<GoliathController>();
        g.transform.position = at + new Vector3(8, 0);
        g.body = Go("Body", g.transform).transform;
        g.goliathAnimator = Walker(g.body);
        g.goliathGeneralAnimator = General(g.body);
        // With the dragon at the origin, the Goliath stands at (8, 0) and its core points are at
        // (7, 0) and (9, 1).
        g.firstPhaseCorePoints = new[] { At(at.x + 7, 0), At(at.x + 9, 1) };
        var tower = Add<AudioSource>(g.body).gameObject.AddComponent<MonkeyTower>();
        tower.monkey = Add<MonkeyThatSitsOnTower>(tower.transform);
        tower.monkey.explodePrefab = s.Prefab("Explode");
        // The explosion prefab gets an Animation whose default clip is "explode".
        tower.monkey.explodePrefab.AddComponent<Animation>().clip = new AnimationClip("explode", 0.3f);
        tower.shotObstacle = Add<AudioSource>(tower.monkey.transform).gameObject.AddComponent<ShotObstacle>();
        tower.shotObstacle.noStartShottingOnAwakeOrTrigger = true;
        tower.shotObstacle.spawnPoint = tower.transform;
        // The bullet object is shared with the bomber plane further down.
        tower.shotObstacle.shotPrefab = Thing<SpriteRenderer>(s, "Bullet");
        var shooter = Add<MonkeyShooterOnGoliath>(g.transform).With(m => { m.monkeyTower = tower; m.hpBar = HpBar(m.transform); });
        g.monkeys = new[] { shooter };
        // The bomber is a 2 by 2 trigger at the Goliath's position, with 2 health and its own HP
        // bar.
        g.bomberPlane = Body("Bomber", g.transform.position, g.transform, size: 2).AddComponent<BomberPlaneScript>();
        g.bomberPlane.health = 2;
        g.bomberPlane.hpBar = HpBar(g.bomberPlane.transform);
        g.bomberPlane.firePoint = g.bomberPlane.transform;
        g.bomberPlane.bulletPrefab = tower.shotObstacle.shotPrefab;
        // All four spawn fields point to the same marker at (x + 10, 6).
        g.pickupSpawner = g.secondPickupSpawner = g.shieldSpawner = g.secondPhasePickupSpawnPoint = At(at.x + 10, 6);
        g.weaponForSecondSpawner = Thing<FireballPickUp>(s, "CornerFireball").GetComponent<FireballPickUp>();
        // The corner fireball is also the only prefab in the second-phase pickup list.
        g.secondPhasePickupsPrefabs = new[] { g.weaponForSecondSpawner.gameObject };
        g.secondPhaseFlyPoints = new[] { At(at.x + 8, 4), At(at.x + 4, 4) };
        g.boxPrefabs = new[] { Thing<Box>(s, "Box").GetComponent<Box>() };
        g.boxSpawner = At(at.x + 8, -4);
        // The wall is not stored anywhere. It is a 3 by 3 trigger at the box spawner, tagged so
        // that boxes reaching it can be recognised.
        Body("BoxWall", g.boxSpawner.position, tag: GameTags.WallForBoxDestroy, size: 3);
        g.shieldPrefab = Thing<ShieldPickUp>(s, "Shield").GetComponent<ShieldPickUp>();
        g.boxDropSound = boxDrop;
        // The idle loop source is created disabled.
        g.idleLoopSoundSource = Add<AudioSource>(g.body).With(a => a.enabled = false);
        // The box cluster size, the on-screen box maximum and the shield interval are all set to
        // 3.
        g.boxInClasterCount = g.boxesOnScreenMaximalNumber = g.everyNumberUntilNewShieldMake = 3;
        g.boxDelay = 0.1f;
        g.clasterDelay = 0.3f;
        // A trigger 1.5 ahead of the dragon calls GreetingsToPlayer on the Goliath.
        Trigger(at + new Vector3(1.5f, 0)).triggerEvent.AddPersistentListener(g, "GreetingsToPlayer");
        return g;
    }

    // The tutorial sketch: its states' clips, its animators and texts, and the OK button that closes it.
    public static TutorialScetch Sketch()
    {
        // The sketch starts inactive. Clips() fills the clips for its states.
        var t = Go("Sketch", null, false).AddComponent<TutorialScetch>().Clips();
        t.animator = Add<Animator>(t.transform);
        t.canvasAnimator = Add<Animator>(t.transform);
        // Each public Text field of the sketch gets its own child Text.
        foreach (var f in typeof(TutorialScetch).GetFields().Where(f => f.FieldType == typeof(Text))) f.SetValue(t, Add<Text>(t.transform));
        t.okButton = ButtonTo(t.transform, t, "OkButtonClick");
        // The OK button is hidden until the sketch itself shows it.
        t.okButton.gameObject.SetActive(false);
        return t;
    }

    // The player waits for the sketch's OK button and presses it; true once the sketch reports it closed.
    public static bool CloseSketch(TutorialScetch t)
    {
        var closed = false;
        // Subscribes before anything is clicked, so a Closed event raised by the click is still
        // seen.
        t.Closed += () => closed = true;
        // Waits with 5f as its limit for the button to become active. If it never appears, the
        // method returns false without clicking.
        if (!EngineHost.RunUntil(() => t.okButton.gameObject.activeInHierarchy, 5f)) return false;
        UnityEngine.EventSystems.EventSystem.Click(t.okButton.gameObject);
        // After the click, waits with 3f as its limit for Closed to be raised.
        return EngineHost.RunUntil(() => closed, 3f);
    }
}
