// Builders of the feature level and of the map's and mountain's tutorials, their serialized fields set as their scenes set them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static BossScene;

static class TutorialScene
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Sets the serialized (private) fields, as the scene does.</summary>
    public static T Set<T>(this T o, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) typeof(T).GetField(field, Fields).SetValue(o, value);
        return o;
    }

    /// <summary>A serialized private field's object, as the scene references it.</summary>
    public static T Get<T>(this object o, string field) => (T)o.GetType().GetField(field, Fields).GetValue(o);

    public static Button Wired(Transform parent, Object target, params string[] methods) =>
        Add<Button>(parent).With(b => { foreach (var m in methods) b.onClick.AddPersistentListener(target, m); });

    // The feature level's tutorial: the ads dragon and its two hint bubbles, the free booster panel, the booster sketch,
    // the destroy-all modal, the wall that holds the dragon and the sad end panel.
    public static FeatureLevelController FeatureLevel(LevelScene l)
    {
        var at = l.dragon.transform.position;
        var f = Add<Animator>().gameObject.AddComponent<FeatureLevelController>();
        f.shieldPickup = Go("ShieldPickup", null, false);
        f.flyingAdsDragon = Go("FlyingAdsDragon");
        f.stoppingWallForBoosterTutor = Go("Wall");
        f.MonkeysToDestroyInMission = new MonkeyBehaviour[0];
        f.destroyAllModal = Go("DestroyAll", null, false).AddComponent<TutorialModalWithCheckBox>().With(m => m.checker = Go("Check", m.transform, false));
        f.flyingAdsDragonFeatureLevel = Add<FlyingAdsDragonFeatureLevel>().With(d => d.dragon = d.transform);
        f.bubbles = new[] { 1, 2 }.Select(i => Go("Bubble" + i, null, false).AddComponent<TutorialFeatureBubble>()
            .With(b => b.targetPointForFyingAdsDragon = At(at.x + 2 * i, 3))).ToArray();
        f.boosterManagerUi = BoosterPanel(null).With(p => p.activateAllBoosterFromStart = false);
        f.boosterManagerUi.gameObject.SetActive(false);
        f.fireBoosterDragonInfoUi = f.boosterManagerUi.fireDragonInfoUi;
        return f.Set(("tapZones", new GameObject[0]), ("dragonBoosters", Go("DragonBoosters", null, false)), ("tutorials", Sketch()),
            ("gameMenu", l.menu), ("featureLevelEndPanel", Go("FeatureEnd", l.menu.transform, false).GetComponent<RectTransform>()));
    }

    // The map's tutorial on the map scene: its four modals (the first's OK lets level 1 be tapped, the pre-level modal's play
    // button plays and keeps the step, the medal modal's OK lets the medals fly on), the princess sketch prefab whose fly-away state ends it, fingers, mission bubbles.
    public static LevelSelectorTutorial MapTutorial(MapScene m)
    {
        var t = Add<LevelSelectorTutorial>();
        GameObject[] Many(string name, int n, bool active = true) => Enumerable.Range(0, n).Select(i => Go(name + i, t.transform, active)).ToArray();
        var modals = Many("Modal", 4);
        foreach (var modal in modals) modal.AddComponent<Animator>();
        Wired(modals[1].transform, t, "AddFirstLevelClickEvent");
        Wired(modals[2].transform, t, "StartTutorialLevel", "CompleteLevelSelectorTutorial");
        Wired(modals[3].transform, t, "FinishMedalTutorial");
        var sketch = Go("PrincessSketch", Go("Prefabs", null, false).transform).AddComponent<Animator>();
        sketch.AddBehaviour("fly", ScriptableObject.CreateInstance<AnimatorOnStateExitSendMessage>());
        t.princessFlyAwaySketchPrefab = sketch.gameObject.AddComponent<PrincessFlyAwaySketch>().With(p => p.animator = sketch);
        t.tutorialsObject = Sketch();
        m.Level(1, 1).gameObject.AddComponent<EventTrigger>();
        return t.Set(("mainMenuBehavior", m.menu), ("mountainButton", m.mountain.gameObject), ("mountainButtonUi", m.mountain),
            ("scrollingScript", m.menu.scrollView.GetComponent<ScrollRectUI>()), ("miniGameButton", Go("MiniGame")), ("chestPortalsMenuButton", Go("Portals")),
            ("modals", modals), ("firstLevelFinger", Go("Finger1")), ("secondLevelFinger", Add<Animator>().gameObject), ("medalsSpeedUpZone", Add<EventTrigger>()),
            ("gatesClickZone", Go("GatesZone")), ("coinsMap", Go("CoinsMap")), ("firstGates", m.gates[0]), ("levelUIButton", m.Level(1, 1)),
            ("levelUIButtons", m.chapters[0].levels), ("captionKey", Add<UiTextFieldLocalize>()), ("missionIconsParentObjects", Many("Icons", 3, false)),
            ("missionIcons", Many("Icon", 3)), ("missionBubbles", Many("Bubble", 3)), ("dragon", Go("Dragon")), ("dragonBubble", Go("DragonBubble")), ("button", Go("Go")));
    }
}
