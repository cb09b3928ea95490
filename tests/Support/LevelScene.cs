// The objects a level scene holds, built as the scene holds them: the camera rig on its path, the
// player's dragon with its animator states and four ability objects, the level canvas (tap control,
// touch area, HUD, pause, revive and level-end panels, transition), the shop panels and the sound
// loader. Load() registers the build list and loads the level; extend adds a test's own objects to
// the scene before they wake. Prefabs are active objects under an inactive holder, so clones are active.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds references to a level scene's built objects so tests can drive them.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// The scene names registered by Load: the level, the map and the bonus map.
    /// </summary>
    public const string Name = "level_A1.1", Map = "LevelSelector", BonusMap = "ChestPortalMenu";
    /// <summary>
    /// Number of heart slots BuildHearts creates.
    /// </summary>
    public const int HeartSlots = 4;

    /// <summary>
    /// Set by the level's builder while the scene loads, and returned by Load.
    /// </summary>
    public static LevelScene Current;

    public Transform prefabs;
    public LevelCamera rig;
    public Camera camera;
    public Transform[] path;
    public Character dragon;
    public Animator animator;
    public GameObject reviveFx, hud, pausePanel, revivePanel, missionInfoPanel, positiveEnd, negativeEnd, startBoosters;
    public GameMenuBehavior menu;
    public Button tap, pauseButton, resume, restart, toMap, gemsRevive, adRevive, closeRevive, endRestart, endToMap;
    public TouchSupport touch;
    public CharacterActionAbility abilityButton;
    public UILifeListener hearts;
    public List<GameObject> heartFronts;
    public Text coins, gems;
    public RevivePanelUI revive;
    public Transition transition;
    public InAppManager inApp;

    /// <summary>Registers the build list (the level, the map, the bonus map) and loads the level, extended by the caller.</summary>
    public static LevelScene Load(Action<LevelScene> extend = null)
    {
        if (!PlayerPrefs.HasKey("MASTER_HEART_1")) PlayerPrefs.SetInt("MASTER_HEART_1", 1); // as the preloader seeds it
        // The builder stores Current before extend runs, so extend sees a complete scene. Load
        // returns whatever Current holds after the load and one Step.
        EngineHost.AddScene(Name, () => { Current = Create(); extend?.Invoke(Current); });
        EngineHost.AddScene(Map);
        EngineHost.AddScene(BonusMap);
        SceneManager.LoadScene(Name);
        EngineHost.Step();
        return Current;
    }

    /// <summary>The level's objects; call it inside a scene builder or EngineHost.Build.</summary>
    public static LevelScene Create()
    {
        // The prefab holder is switched off before any prefab is added under it. The rig is built
        // before the dragon, which becomes its child.
        var s = new LevelScene();
        SoundLoader.Make();
        Go("EventSystem").AddComponent<EventSystem>();
        s.prefabs = Go("Prefabs").transform;
        s.prefabs.gameObject.SetActive(false);
        s.BuildRig();
        s.BuildDragon();
        s.BuildCanvas();
        return s;
    }

    /// <summary>
    /// Templates are children of the inactive holder, so they never run themselves.
    /// </summary>
    public GameObject Prefab(string name) => Go(name, prefabs);

    /// <summary>The player's tap on the screen, then the animator's start state ending in the fly state.</summary>
    public void TakeOff()
    {
        // The click goes through the tap control, then the animator is moved to "Fly" and one Step
        // is run.
        EventSystem.Click(tap.gameObject);
        animator.Play("Fly");
        EngineHost.Step();
    }

    /// <summary>The states the dragon's controller runs after the Eat trigger: mutation out and in, then auto-fire.</summary>
    public void Eat()
    {
        // Each state is played with a Step after it, ending back in "Fly".
        foreach (var state in new[] { "MutOut", "MutIn", "AutoFire", "Fly" })
        {
            animator.Play(state);
            EngineHost.Step();
        }
    }

    /// <summary>
    /// Moves the object onto the dragon's current world position.
    /// </summary>
    public void Touch(GameObject thing) => thing.transform.position = dragon.transform.position;

    void BuildRig()
    {
        // The camera is a child of the rig, with a 17.8 × 10 trigger box and a kinematic body.
        rig = Go("LevelCamera").AddComponent<LevelCamera>();
        rig.settingAsset = So<SpeedUpSettings>();
        var cam = Go("Main Camera", rig.transform);
        cam.tag = "MainCamera";
        cam.layer = GameLayers.MainCameraLayer;
        camera = cam.AddComponent<Camera>();
        cam.AddComponent<CameraOffsetBehavior>().cameraOffset = 1f;
        rig.cameraAnimator = cam.AddComponent<Animator>();
        var view = cam.AddComponent<BoxCollider2D>();
        view.isTrigger = true;
        view.size = new Vector2(17.8f, 10f);
        cam.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var points = Go("Path").transform;
        // Four path points: (0, 0), (20, 0), (30, 5), (60, 5). Each one becomes a transform under
        // "Path", and the same array is given to the rig and kept in path.
        rig.points = path = new[] { new Vector3(0, 0), new Vector3(20, 0), new Vector3(30, 5), new Vector3(60, 5) }
            .Select((p, i) => { var t = Go("Point" + i, points).transform; t.position = p; return t; }).ToArray();
    }

    void BuildDragon()
    {
        // The dragon is a child of the rig at local (-5, 0), so it moves with the camera.
        var go = Go("Dragon", rig.transform);
        go.tag = "Player";
        go.layer = GameLayers.PLAYERLayer;
        go.transform.localPosition = new Vector3(-5, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1f);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        dragon = go.AddComponent<Character>();
        var body = Go("Body", go.transform);
        animator = body.AddComponent<Animator>();
        // "Start" is the default state, carrying the CharacterStartState behaviour.
        animator.defaultState = "Start";
        animator.AddBehaviour("Start", So<CharacterStartState>());
        animator.DefineState("MutOut", 0.3f, "MutOut");
        animator.DefineState("MutIn", 0.3f, "MutIn");
        animator.AddBehaviour(null, So<EatStateController>());
        animator.AddBehaviour("AutoFire", So<StartAutoFire>());
        animator.AddBehaviour("ShieldCast", So<ActivateShieldAbility>());
        var anim = dragon.animationController = body.AddComponent<CharacterAnimationController>();
        anim.characterSoundController = body.AddComponent<CharacterSoundController>();
        anim.closedElectroMouths = Go("ElectroMouth", body.transform);
        anim.firingElectroMouths = Go("ElectroFire", body.transform);
        body.AddComponent<CharacterRotationController>().characterRotationSettings.rotationTransform = body.transform;
        // ReviveFx is a hidden child of the dragon, kept as both the revive controller's animator
        // and reviveFx.
        go.AddComponent<ReviveAnimatorController>().animator = reviveFx = Hidden("ReviveFx", go);

        var fire = Hidden("Fireball", go).AddComponent<FireballShootingAbility>();
        fire.fireballShooterUpgradesFile = So<FireballShooterUpgrades>();
        // Level-0 upgrade values: fireball lasts 5 and cools down in 0.5, iceball lasts 5, shield
        // lasts 3, and the flame lasts 3 with size 1.
        fire.fireballShooterUpgradesFile.durationUpgradesLevels.level0 = 5f;
        fire.fireballShooterUpgradesFile.cooldownUpgradesLevels.level0 = 0.5f;
        var fireball = Bullet<FireBallBehaviour>("Fireball");
        fireball.explodePrefab = Prefab("FireballExplode").AddComponent<FireballExplode>();
        fire.bulletsForEachUpgradeLevel = new[] { fireball.gameObject };
        dragon.fireballShooter = fire.gameObject;

        var ice = Hidden("Iceball", go).AddComponent<IceballShootingAbility>();
        ice.iceballShooterUpgradesFile = So<IceballShooterUpgrades>();
        ice.iceballShooterUpgradesFile.durationUpgradesLevels.level0 = 5f;
        ice.bullet = Bullet<IceBallBullet>("Iceball").gameObject;
        dragon.iceballShooter = ice.gameObject;

        // The shield is tagged "Shield" and the flame "Electro". Every ability object is a hidden
        // child of the dragon.
        var shield = (dragon.shield = Hidden("Shield", go, "Shield")).AddComponent<ShieldAbility>();
        shield.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        shield.shieldUpgradesFile = So<ShieldUpgrades>();
        shield.shieldUpgradesFile.durationUpgradesLevels.level0 = 3f;
        shield.additionalSatellites = Go("Satellites", shield.transform).AddComponent<AdditionalSatellites>();
        shield.additionalSatellites.shieldUpgradesFile = shield.shieldUpgradesFile;

        // The same FlameAbility serves as electroShooter, and its object is the dragon's flame.
        var flame = dragon.electroShooter = (dragon.flame = Hidden("Flame", go, "Electro")).AddComponent<FlameAbility>();
        flame.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        flame.electroAnimator = Go("Electro", flame.transform).AddComponent<Animator>();
        flame.targetSpriteRenderer = flame.electroAnimator.gameObject.AddComponent<SpriteRenderer>();
        flame.electroshockShooterUpgradesFile = So<ElectroshockShooterUpgrades>();
        flame.electroshockShooterUpgradesFile.durationUpgradesLevels.level0 = 3f;
        flame.electroshockShooterUpgradesFile.sizeUpgradesLevels.level0 = 1f;
    }

    /// <summary>
    /// The object is inactive, with its tag set before it is switched off.
    /// </summary>
    static GameObject Hidden(string name, GameObject parent, string tag = "Untagged")
    {
        var go = Go(name, parent.transform);
        go.tag = tag;
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The bullet template has no gravity and a 0.25-radius circle collider, under the inactive
    /// prefab holder.
    /// </summary>
    T Bullet<T>(string name) where T : BulletBall
    {
        var go = Prefab(name);
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.AddComponent<CircleCollider2D>().radius = 0.25f;
        return go.AddComponent<T>();
    }

    void BuildCanvas()
    {
        var canvas = Ui<Canvas>("LevelCanvas", null);
        canvas.gameObject.AddComponent<LevelCanvasSounds>();
        menu = canvas.gameObject.AddComponent<GameMenuBehavior>();
        var c = canvas.transform;
        // The same Button is both the menu's tapControl and the tap that TakeOff clicks.
        tap = menu.tapControl = Ui<Button>("TapControl", c);
        tap.gameObject.AddComponent<Image>();
        touch = Ui<Image>("ControlArea", c).gameObject.AddComponent<TouchSupport>();
        touch.canvas = canvas;

        hud = menu.hudPanel = Go("HUD", c, true);
        BuildHearts();
        coins = Ui<Text>("Coins", hud.transform);
        coins.gameObject.AddComponent<UiCoinsCounter>();
        gems = Ui<Text>("Gems", hud.transform);
        gems.gameObject.AddComponent<UiGemsCounter>();
        abilityButton = Ui<Animator>("AbilityButton", hud.transform).gameObject.AddComponent<CharacterActionAbility>();
        abilityButton.sourceImage = abilityButton.gameObject.AddComponent<Image>();
        abilityButton.circleImage = Ui<Image>("Circle", abilityButton.transform);
        // One Protect image serves as both the ability button's buttonProtect and the touch
        // control's protectButton, sized 200 × 200.
        abilityButton.buttonProtect = touch.protectButton = Ui<Image>("Protect", abilityButton.transform);
        touch.protectButton.rectTransform.sizeDelta = new Vector2(200, 200);
        // Sprite sets 0 to 3, four in all, each with a source, circle and disabled sprite.
        abilityButton.abilitySprites = Enumerable.Range(0, 4).Select(i => new AbilitySprites
            { sourceSprite = new Sprite("ability" + i), circleSprite = new Sprite("circle" + i), disableSprite = new Sprite("off" + i) }).ToArray();
        // Pause and Resume both call ShowPausePanel, with true and false respectively.
        pauseButton = Button("PauseButton", hud, "ShowPausePanel", true);
        menu.pauseButton = pauseButton.gameObject;
        menu.totalCoins = Go("TotalCoins", c, true);
        startBoosters = menu.startBoostersPanel = Panel("StartBoosters", c);

        pausePanel = menu.pausePanel = Panel("PausePanel", c);
        resume = Button("Resume", pausePanel, "ShowPausePanel", false);
        restart = Button("Restart", pausePanel, "RestartLevel", true);
        toMap = Button("Map", pausePanel, "BackToLevelSelect");

        revivePanel = menu.revivePanel = Panel("RevivePanel", c);
        revive = revivePanel.AddComponent<RevivePanelUI>();
        revive.reviveCostText = Ui<Text>("Cost", revivePanel.transform);
        revive.gemCount = Ui<Text>("GemCount", revivePanel.transform);
        revive.timerProgress = Ui<Image>("Timer", revivePanel.transform);
        // The revive buttons call RevivePanelUI, not the menu, because each passes revive as the
        // listener target.
        revive.hardReviveButton = (gemsRevive = Button("GemsRevive", revivePanel, "Revive", null, revive)).rectTransform();
        revive.adsReviveButton = (adRevive = Button("AdRevive", revivePanel, "ShowAds", null, revive)).rectTransform();
        closeRevive = Button("Close", revivePanel, "CloseRevive", null, revive);

        missionInfoPanel = menu.missionInfoPanel = Panel("MissionInfo", c);
        positiveEnd = menu.positiveLevelEnd = Panel("PositiveLevelEnd", c);
        negativeEnd = menu.negativeLevelEnd = Panel("NegativeLevelEnd", c);
        endRestart = Button("Restart", negativeEnd, "RestartLevel", false);
        endToMap = Button("Map", negativeEnd, "BackToLevelSelect");
        transition = menu.transition = Ui<Animator>("Transition", c).gameObject.AddComponent<Transition>();

        inApp = Go("InAppManager").AddComponent<InAppManager>();
        inApp.inAppInfo = So<InAppInfo>();
        // Both buy panels are Panel modals, inactive, each given Amount and Price labels in the
        // loop below.
        inApp.gemsBuyPanel = Panel("GemsBuyPanel", c).AddComponent<BuyPanelUI>();
        inApp.coinsBuyPanel = Panel("CoinsBuyPanel", c).AddComponent<BuyPanelUI>();
        foreach (var panel in new[] { inApp.gemsBuyPanel, inApp.coinsBuyPanel })
        {
            panel.howMuchAdd = Ui<Text>("Amount", panel.transform);
            panel.price = Ui<Text>("Price", panel.transform);
        }
        inApp.adsErrorPanel = Panel("AdsErrorPanel", c).AddComponent<AdsErrorPanelUi>();
    }

    /// <summary>
    /// Builds HeartSlots hearts, four in all, each with a front, a back and a stone heart, added to
    /// the listener's lists in step.
    /// </summary>
    void BuildHearts()
    {
        var row = Ui<Animation>("Hearts", hud.transform);
        // The row holds the "maximum" clip, and each front holds five clips of 0.3 seconds.
        row.AddClip(new AnimationClip("UI_Ingame_heart_maximum", 0.5f), "UI_Ingame_heart_maximum");
        row.gameObject.AddComponent<AudioSource>();
        hearts = row.gameObject.AddComponent<UILifeListener>();
        heartFronts = hearts.HeartsFronts;
        for (var i = 0; i < HeartSlots; i++)
        {
            var front = Ui<Animation>("Heart" + i, row.transform);
            foreach (var clip in new[] { "UI_Ingame_heart_reload", "UI_Ingame_heart_minus", "UI_Ingame_heart_plus", "UI_stoneHeart_in", "UI_stoneHeart_out" })
                front.AddClip(new AnimationClip(clip, 0.3f), clip);
            heartFronts.Add(front.gameObject);
            hearts.HeartsBacks.Add(Go("HeartBack" + i, row.transform, true));
            hearts.shieldHearts.Add(Go("StoneHeart" + i, front.transform, true));
        }
    }

    /// <summary>An inactive modal: its animator's "modal_out" state switches it off, as the scene's controller does.</summary>
    static GameObject Panel(string name, Transform parent)
    {
        // The object is built active and switched off only after its animator behaviour is added.
        var go = Go(name, parent, true);
        go.AddComponent<Animator>().AddBehaviour("modal_out", So<DisableAnimatorObjectOnStateEnter>());
        go.SetActive(false);
        return go;
    }

    Button Button(string name, GameObject parent, string method, object arg = null, UnityEngine.Object target = null)
    {
        var button = Ui<Button>(name, parent.transform);
        // Without a target, the listener calls the level menu.
        button.onClick.AddPersistentListener(target ?? menu, method, arg);
        return button;
    }

    /// <summary>
    /// Always a RectTransform object, made active.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component => Go(name, parent, true).AddComponent<T>();

    /// <summary>
    /// ui selects a RectTransform, and parenting does not keep world position.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T So<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

    /// <summary>
    /// Nested as a GameTest subclass so Create can reach the protected static Sounds helper.
    /// </summary>
    abstract class SoundLoader : GameTest
    {
        public static void Make() => Sounds();
    }
}
