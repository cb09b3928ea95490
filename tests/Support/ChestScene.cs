// Builders for the chest-and-portals screen and the wheel minigame, as their scenes hold them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the chest-and-portals screen and the wheel minigame as the tests' first scene, then
/// leaves the built pieces in the protected fields below for the test to read and drive.
/// </summary>
public abstract class ChestSceneTest : GameTest
{
    /// <summary>
    /// Screen and Portals are set by BuildChestScreen, and InApp by both builders. Wheel, WheelUi,
    /// Dragon and Pedestal are set by BuildWheel. Menu is set only when BuildWheel runs with map
    /// true.
    /// </summary>
    protected ChestAndPortalsController Screen;
    protected PortalToLevel[] Portals;
    protected InAppManager InApp;
    protected MiniGame Wheel;
    protected MiniGameUiPanel WheelUi;
    protected Character Dragon;
    protected Transform Pedestal;
    protected GameMenuBehavior Menu;

    protected static void Click(GameObject go) => EventSystem.Click(go);
    protected static Text Label(Transform parent) => Ui<Text>("Text", parent);
    /// <summary>
    /// The listener is attached before the object is deactivated, so a button built hidden still
    /// calls onClick once a test shows it and clicks it.
    /// </summary>
    protected static GameObject Btn(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var b = Ui<Button>(name, parent);
        b.onClick.AddListener(onClick);
        b.gameObject.SetActive(active);
        return b.gameObject;
    }

    /// <summary>
    /// Stores a start time secondsAgo in the past under the key prefix + portal, formatted by
    /// DateTime.ToString with the current culture. For example, prefix "Start" with portal
    /// "Portal1" and 30 gives key "StartPortal1" holding UtcNow minus 30 seconds.
    /// </summary>
    protected static void SaveStart(string prefix, string portal, double secondsAgo) =>
        PlayerPrefs.SetString(prefix + portal, DateTime.UtcNow.AddSeconds(-secondsAgo).ToString());

    /// <summary>
    /// Both builders call this, so the chest screen and the wheel scene each get their own
    /// InAppManager. Both buy panels come out of BuyPanel inactive, and the ads error panel is
    /// switched off as well.
    /// </summary>
    void InAppPanels()
    {
        InApp = Make<InAppManager>();
        InApp.inAppInfo = ScriptableObject.CreateInstance<InAppInfo>();
        InApp.coinsBuyPanel = BuyPanel("CoinsPanel", InApp.BuyCoins);
        InApp.gemsBuyPanel = BuyPanel("GemsPanel", InApp.BuyGems);
        InApp.adsErrorPanel = Ui<AdsErrorPanelUi>("AdsErrorPanel");
        InApp.adsErrorPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The panel is the inactive button that calls buy. Of its two labels, the first is howMuchAdd
    /// and the second is price.
    /// </summary>
    static BuyPanelUI BuyPanel(string name, UnityAction buy)
    {
        var p = Btn(name, null, buy, false).AddComponent<BuyPanelUI>();
        p.gameObject.AddComponent<Animator>();
        p.howMuchAdd = Label(p.transform);
        p.price = Label(p.transform);
        return p;
    }

    /// <summary>
    /// The chest screen is listed first, so LoadScene(0) loads it. Survive1 to Survive3 and
    /// LevelSelector load empty. Portal i targets "Survive" + (i + 1), so only the first three
    /// portals have a scene in the list.
    /// </summary>
    protected void OpenChestScreen(int portals = 2, bool firstFree = false, bool fallEvent = true)
    {
        BuildList(("ChestPortalMenu", () => BuildChestScreen(portals, firstFree, fallEvent)),
            ("Survive1", null), ("Survive2", null), ("Survive3", null), ("LevelSelector", null));
        SceneManager.LoadScene(0);
        EngineHost.Step();
    }

    /// <summary>
    /// Locks come three per portal: with count 2 the chest gets 6 lock objects. With fallEvent
    /// false, the chest animator gets no behaviour on its "fall" state.
    /// </summary>
    void BuildChestScreen(int count, bool firstFree, bool fallEvent)
    {
        InAppPanels();
        var s = Screen = Make<ChestAndPortalsController>("ChestAndPortals");
        s.transition = Make<ChestAndPortalTransition>("Transition");
        s.transition.animator = Make<Animator>("TransitionAnimator", s.transition.transform);
        s.transition.exitAnimation = new AnimationClip("sceneFinish", 1f);
        s.chest = Make<ChestWithBonus>("Chest");
        s.chest.animator = s.chest.gameObject.AddComponent<Animator>();
        if (fallEvent) s.chest.animator.AddBehaviour("fall", ScriptableObject.CreateInstance<AnimatorOnStateExitSendMessage>());
        s.chest.locks = new GameObject[3 * count];
        for (var i = 0; i < s.chest.locks.Length; i++) (s.chest.locks[i] = new GameObject("Lock")).transform.SetParent(s.chest.transform);
        s.keysCountersPanel = Ui<Image>("KeysCounters").gameObject;
        s.totalKeysToGetText = Label(s.keysCountersPanel.transform);
        s.totalKeysGatheredText = Label(s.keysCountersPanel.transform);
        var f = s.keysFlyer = Make<KeysFlyingController>("KeysFlyer");
        // The cast holds because Ui builds its object with a RectTransform. The key flies from
        // here to the gathered-keys label set as targetOfFly below.
        f.flyingBody = (RectTransform)Ui<Image>("FlyingKey", f.transform).transform;
        f.counterText = Label(f.flyingBody);
        // The flying key stays hidden until a flight shows it.
        f.flyingBody.gameObject.SetActive(false);
        f.targetOfFly = (RectTransform)s.totalKeysGatheredText.transform;
        f.appearAnimation = new AnimationClip("appear", .5f);
        s.heartCagePrefab = Make<DragonCageState>("HeartCage");
        // The cage prefab is a template with cage type MASTER_HEART_2, kept inactive like the
        // other prefabs.
        s.heartCagePrefab.cageState = new DragonCageInfo { cageType = CageType.MASTER_HEART_2 };
        s.heartCagePrefab.gameObject.SetActive(false);
        Portals = s.portals = new PortalToLevel[count];
        // With firstFree, only index 0 is free. For example, count 2 gives Portal1 loading
        // Survive1 (free) and Portal2 loading Survive2 (not free).
        for (var i = 0; i < count; i++) Portals[i] = Portal("Portal" + (i + 1), "Survive" + (i + 1), firstFree && i == 0);
    }

    static PortalToLevel Portal(string name, string level, bool free)
    {
        var p = Ui<PortalToLevel>(name);
        p.levelNameToLoad = level;
        // _isFreeToStart is private, so it is written by reflection. If no such field exists,
        // GetField returns null and SetValue throws.
        typeof(PortalToLevel).GetField("_isFreeToStart", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, free);
        p.animator = p.gameObject.AddComponent<Animator>();
        // Each portal gets two timers that both point back to it: a RegularTimer on the portal
        // itself and a TimerForCrystal inside the crystal panel's timer button.
        p.timer = Timer(p, TimerType.TimerTypeEnum.RegularTimer, p.transform);
        p.startLevelButton = Btn("Enter", p.transform, p.StartLevel);
        p.startLevelPriceText = new[] { Label(p.startLevelButton.transform) };
        // The free-entry button starts hidden, unlike the paid Enter button.
        p.startLevelForFreeButton = Btn("EnterFree", p.transform, p.StartLevelForFree, false);
        p.startLevelForFreeButton.AddComponent<Animator>();
        p.targetKeysNumberText = Label(p.transform);
        p.gatheredKeysNumberText = Label(p.transform);
        var c = p.crystalPanel = Ui<PortalCrystalPanel>("Crystals", p.transform);
        // Both crystal buttons start hidden: BuyTimer calls StartTimerForCrystals, and
        // EnterAfterGems calls TryToStartLevel.
        c.crystalPanel = Btn("BuyTimer", c.transform, c.StartTimerForCrystals, false);
        c.crystalPriceText = new[] { Label(c.crystalPanel.transform) };
        c.timerPanel = Btn("EnterAfterGems", c.transform, c.TryToStartLevel, false);
        c.timer = Timer(p, TimerType.TimerTypeEnum.TimerForCrystal, c.timerPanel.transform);
        return p;
    }

    static PortalTimer Timer(PortalToLevel portal, TimerType.TimerTypeEnum type, Transform parent)
    {
        // The object is named after the enum value, so a portal's children are called
        // "RegularTimer" and "TimerForCrystal".
        var t = Ui<PortalTimer>(type.ToString(), parent);
        t.timerType.type = type;
        t.portal = portal;
        t.visualRoot = Ui<Image>("Visual", t.transform).gameObject;
        t.timerText = Label(t.visualRoot.transform);
        t.timerSlider = Ui<Image>("Fill", t.visualRoot.transform);
        return t;
    }

    /// <summary>
    /// The caller's scene is index 0, so LoadScene(0) loads the wheel. With map true, the wheel
    /// also gets the scripted ads panel, a main camera and a GameMenuBehavior.
    /// </summary>
    protected void OpenWheelScene(string scene, bool map = false)
    {
        BuildList((scene, () => BuildWheel(map)), ("LevelSelector", null));
        SceneManager.LoadScene(0);
        EngineHost.Step();
    }

    // The wheel's intro: each in-animation ends with its event, as the clips send it.
    protected void WheelComesIn()
    {
        // Order matters: the monkey's event is sent only after the monkey's object turns active
        // following the baraban's event, and the bow is awaited the same way. Each wait passes 2f
        // as RunUntil's limit.
        Wheel.barabAnimator.GetComponent<EventsAnimationOnInOnOut>().OnInAnimationDone();
        EngineHost.RunUntil(() => Wheel.monkeyAnimator.gameObject.activeSelf, 2f);
        Wheel.monkeyAnimator.GetComponent<EventsAnimationOnInOnOut>().OnInAnimationDone();
        EngineHost.RunUntil(() => Wheel.bowAnimator.gameObject.activeSelf, 2f);
    }

    void BuildWheel(bool map)
    {
        Sounds();
        Make<LevelCanvasSounds>();
        InAppPanels();
        Dragon = Make<Character>("Player");
        Dragon.tag = "Player";
        // All four ability references share one placeholder object.
        Dragon.fireballShooter = Dragon.iceballShooter = Dragon.shield = Dragon.flame = new GameObject("Ability");
        Dragon.animationController = Make<CharacterAnimationController>("Dragon", Dragon.transform);
        Dragon.animationController.gameObject.AddComponent<Animator>();
        Dragon.animationController.characterSoundController = Make<CharacterSoundController>("DragonSounds", Dragon.transform);
        Dragon.gameObject.AddComponent<BoxCollider2D>();
        Dragon.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // The dragon starts at x = -20 and the pedestal at x = 20, on either side of the wheel at
        // x = 0. The camera stop trigger sits at x = -50.
        At(Dragon.transform, -20f, 0f);
        var pedestal = Make<LevelEndTriggerAnimation>("Pedestal");
        pedestal.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        pedestal.target = Pedestal = At(pedestal.transform, 20f, 0f);
        pedestal.cameraStopTrigger = Make<TriggerObject>("CameraStop");
        At(pedestal.cameraStopTrigger.transform, -50f, 0f);
        pedestal.collectablesManagerForLevelEnd = Make<CollectablesManagerForLevelEnd>();

        var w = Wheel = Make<MiniGame>("MiniGame");
        // The wheel hangs at (0, 5) under the minigame, one unit below the arrow target at (0, 6).
        var wheel = At(new GameObject("Baraban").transform, 0f, 5f);
        wheel.SetParent(w.transform);
        w.baraban = new[] { wheel };
        w.barabanScript = Make<MiniGameBaraban>("BarabanSound", w.transform);
        w.barabanScript.audioSource = w.barabanScript.gameObject.AddComponent<AudioSource>();
        // Caps the scale-changing timer range at 1.
        w.scaleChangingTimerRange.Max = 1f;
        // Each animator gets an EventsAnimationOnInOnOut, which WheelComesIn calls to end its
        // in-animation.
        w.barabAnimator = Anim("BarabanIn", w.transform);
        w.monkeyAnimator = Anim("Monkey", w.transform);
        w.bowAnimator = Anim("Bow", w.transform);
        var bow = w.bowAnimator.gameObject.AddComponent<MiniGameBow>();
        var arrow = Make<MiniGameArrow>("Arrow", bow.transform);
        // The "Arrow" tag matches the segment trigger's TagToCheck below.
        arrow.tag = "Arrow";
        arrow.gameObject.AddComponent<SpriteRenderer>();
        arrow.crack = new GameObject("Crack");
        arrow.gameObject.AddComponent<BoxCollider2D>();
        arrow.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        bow.arrow = arrow.transform;
        bow.targetPoint = At(new GameObject("ArrowTarget").transform, 0f, 6f);
        w.adsDragon = new GameObject("AdsDragon");
        w.levelEndArrow = Make<LevelEndArrow>("LevelEndArrow");
        w.levelEndArrow.gameObject.AddComponent<SpriteRenderer>();
        var segment = Make<BarabanSegment>("Segment", wheel);
        // Min and Max are both 2, so the coin range holds a single value. This is the wheel's only
        // segment.
        segment.gameObject.AddComponent<CoinsSegmentPrize>().range = new MeltaRa.Utillities.Range { Min = 2, Max = 2 };
        segment.trigger = segment.gameObject.AddComponent<TriggerObject>();
        segment.trigger.TagToCheck = "Arrow";
        // Expects a BoxCollider2D already on the segment object, since this method adds none to
        // it.
        var box = segment.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(2f, 2f);
        segment.onHitAnimation = segment.gameObject.AddComponent<Animator>();
        w.segments = new[] { segment };

        var ui = WheelUi = Ui<MiniGameUiPanel>("MiniGameUI");
        ui.isMapMinigame = map;
        // Close and Shot start hidden.
        ui.closeButton = Btn("Close", ui.transform, ui.OnCloseButtonClick, false);
        ui.shotButton = Btn("Shot", ui.transform, ui.OnShotButtonClick, false);
        var loot = Ui<Animator>("Loot", ui.transform);
        ui.flyingLootParent = (RectTransform)loot.transform;
        // Flyer gives each loot image a disabled ResourceRandomPathMoveUI with a 0.5 duration.
        ui.flyingLootImages = new[] { Flyer<Image>("LootImage", loot.transform), Flyer<Image>("LootImage", loot.transform) };
        var cage = Ui<Animator>("CageLoot", ui.transform);
        ui.flyingCageParent = (RectTransform)cage.transform;
        ui.flyingCage = Flyer<ResourceRandomPathMoveUI>("FlyingCage", cage.transform);
        // The loot and cage parents are switched off only after their flyers are built under them.
        loot.gameObject.SetActive(false);
        cage.gameObject.SetActive(false);
        ui.prizeBoomAnimation = new AnimationClip("boom", .4f);
        var counters = Ui<Image>("LevelEndCounters").transform;
        // Both standing prizes send their fly targets toward the shared LevelEndCounters
        // transform.
        ui.coinsStandingPrize = Standing("CoinsPrize", ui.transform, counters);
        ui.gemsStandingPrize = Standing("GemsPrize", ui.transform, counters);
        ui.cagesStandingPrize = Ui<StandingPrizeCages>("CagesPrize", ui.transform);
        ui.cagesStandingPrize.gameObject.SetActive(false);
        // The positive level-end panel is active itself but sits under a canvas object that is
        // switched off.
        var levelEnd = new GameObject("LevelEndCanvas");
        ui.lvlEndPanel = Ui<Image>("PositiveLevelEnd", levelEnd.transform).gameObject;
        levelEnd.SetActive(false);
        ui.adsPanel = Ui<Image>("AdsPanel", ui.transform).gameObject;
        // The ads button is built visible, but its panel is hidden on the next line.
        ui.adsButton = Btn("Ad", ui.adsPanel.transform, ui.OnAdsButtonCLick).GetComponent<Button>();
        ui.adsPanel.SetActive(false);
        // A non-map wheel stops here, leaving adsPanelScripted, the camera and Menu unset.
        if (!map) return;

        // The scripted ads panel reuses the same adsButton, a localized label and a map timer.
        var ads = ui.adsPanelScripted = ui.adsPanel.AddComponent<AdsPanelMinigame>();
        ads.showAdsButton = ui.adsButton.gameObject;
        ads.textToLocalize = Label(ui.adsPanel.transform).gameObject.AddComponent<UiTextFieldLocalize>();
        ads.timer = MinigameTimer(ui.adsPanel.transform);
        // The main camera is created only for the map wheel, tagged "MainCamera".
        Make<Camera>("Main Camera").tag = "MainCamera";
        Menu = Ui<GameMenuBehavior>("GameMenu");
        Menu.gameObject.AddComponent<Canvas>();
        Menu.tapControl = Ui<Button>("Tap", Menu.transform);
        Menu.hudPanel = new GameObject("HUD");
        Menu.transition = Make<Transition>("Transition", Menu.transform);
        Menu.transition.gameObject.AddComponent<Animator>();
        ui.mainMenuScript = Menu;
    }

    /// <summary>
    /// A map minigame timer whose visual root, with its text and fill, starts hidden.
    /// </summary>
    protected static MapMiniGameTimer MinigameTimer(Transform parent)
    {
        var t = Make<MapMiniGameTimer>("MinigameTimer", parent);
        t.visualRoot = Ui<Image>("TimerVisual", t.transform).gameObject;
        t.timerText = Label(t.visualRoot.transform);
        t.timerSlider = Ui<Image>("Fill", t.visualRoot.transform);
        t.visualRoot.SetActive(false);
        return t;
    }

    /// <summary>
    /// Sets the world position with z = 0 and returns the same transform, so a call can be nested
    /// in an assignment.
    /// </summary>
    static Transform At(Transform t, float x, float y)
    {
        t.position = new Vector3(x, y, 0f);
        return t;
    }

    static Animator Anim(string name, Transform parent)
    {
        var a = Make<Animator>(name, parent);
        a.gameObject.AddComponent<EventsAnimationOnInOnOut>();
        return a;
    }

    /// <summary>
    /// When T is ResourceRandomPathMoveUI itself, GetComponent finds the component Ui just added
    /// and reuses it. Otherwise a mover is added. Either way the mover is disabled.
    /// </summary>
    static T Flyer<T>(string name, Transform parent) where T : Component
    {
        var c = Ui<T>(name, parent);
        var mover = c.GetComponent<ResourceRandomPathMoveUI>() ?? c.gameObject.AddComponent<ResourceRandomPathMoveUI>();
        mover.duration = .5f;
        mover.enabled = false;
        return c;
    }

    /// <summary>
    /// A hidden standing prize whose fly target moves toward counters.
    /// </summary>
    static StandingPrize Standing(string name, Transform parent, Transform counters)
    {
        var p = Ui<StandingPrize>(name, parent);
        p.numberText = Label(p.transform);
        p.back = Ui<Image>("Back", p.transform);
        p.flyTarget = Flyer<Image>("FlyTarget", p.transform).transform;
        p.flyTarget.GetComponent<ResourceRandomPathMoveUI>().targetPos = counters;
        p.gameObject.SetActive(false);
        return p;
    }
}
