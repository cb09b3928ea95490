// The map scene (LevelSelector) as the map tests need it, its serialized fields set as the scene sets them:
// the menu and its transition, two chapters of level buttons each with its gates (gear wheel, fog, medal
// counter), the mission panels, the loot flight, the mountain badge and the fire-wave unlock panel.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds references to the map objects that Build creates, so tests can reach them without
/// searching the hierarchy. Chapters and levels are addressed 1-based and converted to array
/// indices by the accessors below.
/// </summary>
class MapScene
{
    /// <summary>
    /// Chapters and Levels fix the loop bounds in Build. Gears is the size of each gates' gear
    /// image array and matches the three medal sprites.
    /// </summary>
    public const int Chapters = 2, Levels = 3, Gears = 3;
    /// <summary>
    /// Clip lengths in seconds: TransitionOut is the transition's "out" clip, BalkTurn the wheel
    /// balk's "balk_rotation" clip.
    /// </summary>
    public const float TransitionOut = 0.5f, BalkTurn = 0.25f;

    public MainMenuBehavior menu;
    public Transition transition;
    public GameObject levelSelector, homeHill;
    /// <summary>
    /// Both arrays have one slot per chapter and are filled in Build at index chapter - 1.
    /// </summary>
    public readonly ChapterUI[] chapters = new ChapterUI[Chapters];
    public readonly GatesUI[] gates = new GatesUI[Chapters];
    public MissionPanelUI missions;
    public InfoPanelUI info;
    public Button play, mountain, back;
    public CoinsFlyUI loot;
    public NativeMountainButtonCounter badge;
    public BoosterUnlockPanelUI boosterPanel;
    public Button unlockBooster;
    /// <summary>
    /// Every chapter's gates gets this same array as gearSprites, so both chapters share these
    /// three sprite instances, in the same order as the three missions.
    /// </summary>
    public readonly Sprite[] medals = { new Sprite("saveAll"), new Sprite("killAll"), new Sprite("untouched") };

    /// <summary>
    /// Chapter and level are 1-based: Level(2, 3) reads chapters[1].levels[2]; a 0 or out-of-range
    /// argument throws.
    /// </summary>
    public LevelUIButton Level(int chapter, int level) => chapters[chapter - 1].levels[level - 1];
    /// <summary>
    /// Here only the chapter is 1-based; the gear index i is 0-based, from 0 to Gears - 1.
    /// </summary>
    public Image Gear(int chapter, int i) => gates[chapter - 1].gearImages[i];
    public GameObject Zoom(int chapter) => gates[chapter - 1].zoomObject;
    public TestingRotation Wheel(int chapter) => gates[chapter - 1].openMecanim;
    /// <summary>
    /// Only the first of the fog's two clouds is exposed.
    /// </summary>
    public Animator Fog(int chapter) => gates[chapter - 1].fog.fogClasters[0];

    /// <summary>The number the gates' medal counter shows (its active child).</summary>
    public int Counter(int chapter)
    {
        // The counter's children are named "0" to "3" and all start inactive (see BuildGates).
        var counter = gates[chapter - 1].GetComponentInChildren<MedalsArkCounterUI>().transform;
        // The first active child's index is returned, so if several are active the lowest wins; -1
        // means none is active.
        for (var i = 0; i < counter.childCount; i++)
            if (counter.GetChild(i).gameObject.activeSelf) return i;
        return -1;
    }

    /// <summary>
    /// The menu is made before the chapters because each level button, zoom button and mission
    /// button registers a listener that targets it.
    /// </summary>
    public static MapScene Build()
    {
        var m = new MapScene();
        var camera = Make<Camera>("Main Camera", null);
        camera.tag = "MainCamera";
        // The camera is placed at z = -10, in front of the canvas.
        camera.transform.position = new Vector3(0, 0, -10);
        Make<LevelSelectorSounds>("LevelSelectorSounds", null);
        // Objects under this inactive holder stay inactive in the hierarchy, so the flying gear
        // and cage templates placed there never run.
        var prefabs = Go("Prefabs", null, false).transform;
        var canvas = Go("Canvas", null).transform;

        m.menu = Make<MainMenuBehavior>("MainMenu", canvas);
        m.transition = Make<Transition>("Transition", canvas);
        // The transition gets an Animator and an "out" clip lasting TransitionOut (0.5 s).
        m.transition.gameObject.AddComponent<Animator>();
        m.transition.outAnimation = new AnimationClip("out", TransitionOut);
        m.levelSelector = Go("LevelSelectorPanel", canvas);
        // The home hill panel starts hidden, while the level selector panel starts shown.
        m.homeHill = Go("HomeHillPanel", canvas, false);

        var scroll = Make<ScrollRectUI>("ScrollView", m.levelSelector.transform);
        var snap = scroll.gameObject.AddComponent<ScrollRectSnap>();
        // The scroll view's content and the snap's panel are one RectTransform, and every chapter
        // is placed under it.
        scroll.content = snap.panel = Go("Content", scroll.transform).GetComponent<RectTransform>();
        snap.chaptersFocusPoints = new RectTransform[Chapters];
        m.menu.chaptersInfo = new ChapterInfo[Chapters];
        // For c = 1 and 2, each pass makes a chapter with a 1-based chapterIndex and registers it
        // as a snap focus point. It also adds three level buttons and the chapter's gates, and
        // pairs chapter and gates in the menu's chaptersInfo at c - 1.
        for (var c = 1; c <= Chapters; c++)
        {
            var chapter = m.chapters[c - 1] = Make<ChapterUI>("Chapter" + c, scroll.content);
            chapter.chapterIndex = c;
            snap.chaptersFocusPoints[c - 1] = chapter.GetComponent<RectTransform>();
            chapter.levels = new LevelUIButton[Levels];
            for (var l = 1; l <= Levels; l++) chapter.levels[l - 1] = LevelButton(m.menu, chapter.transform, c, l);
            m.gates[c - 1] = BuildGates(m, chapter.transform, prefabs);
            m.menu.chaptersInfo[c - 1] = new ChapterInfo { chapterUI = chapter, gatesUI = m.gates[c - 1] };
        }
        m.menu.scrollView = scroll.gameObject;
        m.menu.levelSelectorPanel = m.levelSelector;
        m.menu.homeHillPanel = m.homeHill;
        m.menu.transition = m.transition;
        m.menu.gatesTutorialFinger = Go("GatesFinger", canvas, false);
        // The menu is given the first two levels of chapter 1 directly.
        m.menu.firstLevel = m.Level(1, 1);
        m.menu.secondLevel = m.Level(1, 2);
        BuildMissionPanels(m, canvas);
        m.mountain = Make<Button>("MountainButton", canvas);
        // A persistent listener calls the named menu method on click.
        m.mountain.onClick.AddPersistentListener(m.menu, "ShowHomeHillClickByUser");
        // The back button sits inside the home hill panel, so it is inactive whenever that panel
        // is.
        m.back = Make<Button>("BackButton", m.homeHill.transform);
        m.back.onClick.AddPersistentListener(m.menu, "ShowLevelSelector");
        // the badge on the mountain button wakes before the loot flight takes the level's cages
        m.badge = Make<NativeMountainButtonCounter>("Badge", m.mountain.transform);
        m.badge.gameObject.AddComponent<Image>();
        m.badge.animator = m.badge.gameObject.AddComponent<Animator>();
        m.badge.counter = Make<Text>("Counter", m.badge.transform);
        // The badge's counter text starts at "0".
        m.badge.counter.text = "0";
        BuildLoot(m, canvas, prefabs);

        m.boosterPanel = Make<BoosterUnlockPanelUI>("BoosterUnlockPanel", canvas);
        m.boosterPanel.boosterCost = Make<Text>("Cost", m.boosterPanel.transform);
        m.boosterPanel.boughtEffect = Make<Animator>("BoughtEffect", m.boosterPanel.transform);
        // The bought effect gets a "boostersNew" state lasting 0.4 s.
        m.boosterPanel.boughtEffect.DefineState("boostersNew", 0.4f);
        m.unlockBooster = Make<Button>("Unlock", m.boosterPanel.transform);
        m.unlockBooster.onClick.AddPersistentListener(m.boosterPanel, "UnlockBooster");
        // The panel is hidden only after its children are built, so the unlock button is inside an
        // inactive panel until something shows it.
        m.boosterPanel.gameObject.SetActive(false);
        return m;
    }

    /// <summary>
    /// Builds an inactive button named like "Level1.2". For c = 1 and l = 2 it sets levelName
    /// "1-2", scene "level_A1.2" and key "Chapter1.Level2.Name". The level counts all three
    /// missions, has its three flags under "Flags", and on click calls ShowMissionPanel with
    /// itself.
    /// </summary>
    static LevelUIButton LevelButton(MainMenuBehavior menu, Transform chapter, int c, int l)
    {
        var go = Go("Level" + c + "." + l, chapter, false);
        var button = go.AddComponent<Button>();
        var level = go.AddComponent<LevelUIButton>();
        level.levelName = c + "-" + l;
        level.levelNameToLoad = "level_A" + c + "." + l;
        level.levelNameLocalizationKey = "Chapter" + c + ".Level" + l + ".Name";
        level.missions = ScriptableObject.CreateInstance<UserMission>();
        level.missions.countResques = level.missions.countMonkeyKills = level.missions.countUndamaged = true;
        level.flagParent = Go("Flags", go.transform);
        level.saveAllFlag = Flag(level.flagParent.transform);
        level.killAllFlag = Flag(level.flagParent.transform);
        level.stayUntouchedFlag = Flag(level.flagParent.transform);
        button.onClick.AddPersistentListener(menu, "ShowMissionPanel", level);
        return level;
    }

    /// <summary>
    /// The flag's animator object is active, while its "FlagOn" marker starts inactive.
    /// </summary>
    static FlagInfo Flag(Transform parent) =>
        new FlagInfo { flagAnimator = Make<Animator>("Flag", parent), flagOn = Go("FlagOn", parent, false) };

    /// <summary>
    /// Builds one chapter's gates, inactive at the end, while its fog stays active under the
    /// chapter.
    /// </summary>
    static GatesUI BuildGates(MapScene m, Transform chapter, Transform prefabs)
    {
        var gates = Make<GatesUI>("Gates", chapter);
        var doors = gates.gameObject.AddComponent<Animation>();
        // Adds the three door clips, each 1 s long, to the Animation that the wheel later drives.
        foreach (var clip in new[] { "gates_Open", "gates_Open_fake", "GatesOpenedInsta" }) doors.AddClip(new AnimationClip(clip, 1f), clip);
        gates.gearsBackground = Make<Image>("GearsBackground", gates.transform);
        gates.gearsBackground.enabled = false;
        gates.gearsParent = Go("GearsParent", gates.transform).GetComponent<RectTransform>();
        gates.gearSprites = m.medals;
        gates.gearImages = new Image[Gears];
        var ark = Go("Ark", gates.transform).transform;
        // Each gear image starts both disabled and inactive.
        for (var i = 0; i < Gears; i++)
        {
            gates.gearImages[i] = Make<Image>("Gear" + i, ark);
            gates.gearImages[i].enabled = false;
            gates.gearImages[i].gameObject.SetActive(false);
        }
        var counter = Make<MedalsArkCounterUI>("MedalsCounter", gates.transform);
        counter.gates = gates;
        // Adds Gears + 1 inactive children, "0" to "3", one per possible medal count including
        // zero; Counter returns the active one.
        for (var i = 0; i <= Gears; i++) Go(i.ToString(), counter.transform, false);

        // The flying gear template lives under the prefab holder. It is a MedalToGate with a 0.3 s
        // duration and a 0.6 s "medal_fly" clip, handed to the gates as gearMap.
        var flyingGear = Go("GearFly", prefabs);
        var medal = Make<MedalToGate>("Medal", flyingGear.transform);
        medal.duration = 0.3f;
        medal.gearTransform = medal.GetComponent<RectTransform>();
        medal.gearImage = Make<Image>("Image", medal.transform);
        var medalClip = medal.gameObject.AddComponent<Animation>();
        medalClip.clip = new AnimationClip("medal_fly", 0.6f);
        gates.gearMap = flyingGear;

        gates.gearHint = Go("GearHint", gates.transform, false);
        gates.blur = Make<BlurZoomInZoomOutPanel>("Blur", gates.transform);
        gates.blur.buttons = new[] { Make<Button>("BlurButton", gates.blur.transform) };
        gates.blur.SetActive(false);
        // The wheel lives on an inactive "Mecanim" object. It drives the doors' Animation and
        // turns its balk with a "balk_rotation" clip of BalkTurn seconds.
        gates.mecanimObject = Go("Mecanim", gates.transform, false);
        var wheel = gates.openMecanim = gates.mecanimObject.AddComponent<TestingRotation>();
        wheel.doorsAnimation = doors;
        wheel.arrow = Go("Arrow", wheel.transform);
        wheel.targetToRorate = Go("Balk", wheel.transform).transform;
        wheel.targetToRorate.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("balk_rotation", BalkTurn), "balk_rotation");
        var zoom = Make<Button>("Zoom", gates.transform);
        // Clicking zoom calls the menu's ZoomInGates with these gates.
        zoom.onClick.AddPersistentListener(m.menu, "ZoomInGates", gates);
        gates.zoomObject = zoom.gameObject;
        gates.unlockZoomObject = Go("UnlockZoom", gates.transform).GetComponent<RectTransform>();
        // The fog is parented to the chapter, not to the gates, so deactivating the gates below
        // leaves it active.
        gates.fog = Make<FogMap>("Fog", chapter);
        gates.fog.fogClasters = new[] { Make<Animator>("Cloud1", gates.fog.transform), Make<Animator>("Cloud2", gates.fog.transform) };
        gates.gameObject.SetActive(false);
        return gates;
    }

    static void BuildMissionPanels(MapScene m, Transform canvas)
    {
        // The three missions, keyed by their info texts, follow the medal order: save all, kill
        // all, stay untouched.
        m.missions = Make<MissionPanelUI>("MissionPanel", canvas);
        m.missions.levelName = Make<Text>("LevelName", m.missions.transform);
        m.missions.saveAllMission = Mission(m.menu, m.missions.transform, "GoSaveDragonsText");
        m.missions.killAllMission = Mission(m.menu, m.missions.transform, "KillAllInfo");
        m.missions.stayUntouchedMission = Mission(m.menu, m.missions.transform, "UntouchedInfo");
        m.play = Make<Button>("Play", m.missions.transform);
        m.play.onClick.AddPersistentListener(m.menu, "Play");
        // Both panels are hidden, and the menu holds their game objects rather than the
        // components.
        m.missions.gameObject.SetActive(false);
        m.menu.missionPanel = m.missions.gameObject;

        m.info = Make<InfoPanelUI>("MissionInfo", canvas);
        m.info.missionInfo = Make<Text>("Info", m.info.transform);
        m.info.missionInfo.gameObject.AddComponent<UiTextFieldLocalize>();
        m.info.gameObject.SetActive(false);
        m.menu.missionInfo = m.info.gameObject;
    }

    /// <summary>
    /// The "Completed" marker starts inactive, and the info button calls ShowMissionInfo with this
    /// mission.
    /// </summary>
    static MissionObjectUI Mission(MainMenuBehavior menu, Transform parent, string infoKey)
    {
        var mission = Make<MissionObjectUI>("Mission", parent);
        mission.missionInfo = infoKey;
        mission.missionCompleted = Go("Completed", mission.transform, false);
        var info = Make<Button>("InfoButton", mission.transform);
        info.onClick.AddPersistentListener(menu, "ShowMissionInfo", mission);
        mission.infoButton = info.gameObject;
        return mission;
    }

    static void BuildLoot(MapScene m, Transform canvas, Transform prefabs)
    {
        var loot = m.loot = Make<CoinsFlyUI>("CoinsFly", canvas);
        loot.flyDuration = 0.5f;
        // Both fly parents start inactive and carry an EventTrigger.
        loot.coinsAndGemsFlyParent = Go("CoinsAndGems", loot.transform, false).GetComponent<RectTransform>();
        loot.coinsAndGemsFlyParent.gameObject.AddComponent<EventTrigger>();
        loot.coinsFlyObject = Flyer("Coins", loot.coinsAndGemsFlyParent);
        loot.gemsFlyObject = Flyer("Gems", loot.coinsAndGemsFlyParent);
        loot.coinsCount = Make<Text>("CoinsCount", loot.coinsFlyObject);
        loot.gemsCount = Make<Text>("GemsCount", loot.gemsFlyObject);
        // Coins and gems targets sit at (6, 4) and (-6, 4) on the canvas.
        loot.coinsTargetObject = Target("CoinsTarget", canvas, new Vector2(6, 4));
        loot.gemsTargetObject = Target("GemsTarget", canvas, new Vector2(-6, 4));
        loot.cageFlyParent = Go("Cages", loot.transform, false).GetComponent<RectTransform>();
        loot.cageFlyParent.gameObject.AddComponent<EventTrigger>();
        loot.cageParentObject = Go("CageParent", loot.cageFlyParent).GetComponent<RectTransform>();
        // The cage target is its own object named "MountainButton" at (-6, -4), separate from the
        // real mountain button.
        loot.cageTargetObject = Target("MountainButton", canvas, new Vector2(-6, -4));
        // Only the fireball warrior cage has a fly prefab, and it is kept under the prefab holder.
        loot.cageInfo = new[] { new CageInfoUI { type = CageType.WARRIOR_FIREBALL, cagePrefab = Flyer("FireCage", prefabs).gameObject } };
    }

    static RectTransform Flyer(string name, Transform parent)
    {
        var rect = Go(name, parent).GetComponent<RectTransform>();
        // Each flyer gets a 0.3 s "map_collecteble_1" clip.
        rect.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("map_collecteble_1", 0.3f), "map_collecteble_1");
        return rect;
    }

    static RectTransform Target(string name, Transform parent, Vector2 at)
    {
        var rect = Go(name, parent).GetComponent<RectTransform>();
        rect.anchoredPosition = at;
        return rect;
    }

    static GameObject Go(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false, the new object keeps its local values relative to the
        // parent; a null parent leaves it at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The component is added to a new, active object.
    /// </summary>
    static T Make<T>(string name, Transform parent) where T : Component => Go(name, parent).AddComponent<T>();
}
