// Level objects for EnemyAndLevelEndTests, added to a LevelScene: hazards, monkeys, cages, missions, the level's end.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builders a test calls inside LevelScene.Load's extend, placing level objects relative to the
/// scene's dragon and camera rig.
/// </summary>
public static class EnemyScene
{
    // A private serialized field, as the scene sets it.
    public static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its base types until one declares the private
        // field. A field on a base class is found on a later pass. If no type declares it, t
        // becomes null past the top of the chain and the next GetField throws.
        for (var t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic) is FieldInfo f) { f.SetValue(target, value); return; }
    }

    /// <summary>
    /// Always builds a RectTransform object. It is parented without keeping world position, then
    /// given the requested active state.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // A thing with a trigger box by the dragon (moving with the camera rig if withRig).
    public static T Put<T>(LevelScene s, Vector3 offset, bool withRig = false, float size = 1f) where T : Component =>
        (T)Put(s, offset, typeof(T), withRig, size);

    /// <summary>
    /// The object is named after the type. It gets a trigger box of size × size and is placed at
    /// the dragon's world position plus offset. With withRig, it is parented with its world
    /// position kept, so it rides along with the rig. The component itself is added last.
    /// </summary>
    public static Component Put(LevelScene s, Vector3 offset, System.Type type, bool withRig = false, float size = 1f)
    {
        var go = new GameObject(type.Name);
        (go.AddComponent<BoxCollider2D>().size, go.GetComponent<BoxCollider2D>().isTrigger) = (Vector2.one * size, true);
        go.transform.position = s.dragon.transform.position + offset;
        if (withRig) go.transform.SetParent(s.rig.transform, true);
        return go.AddComponent(type);
    }

    /// <summary>
    /// Needs the BoxCollider2D from Put. Turns it into a solid box and adds a Rigidbody2D with no
    /// gravity.
    /// </summary>
    public static T Dynamic<T>(T c) where T : Component
    {
        c.GetComponent<BoxCollider2D>().isTrigger = false;
        c.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
        return c;
    }

    /// <summary>
    /// Unlike Put, withRig defaults to true here.
    /// </summary>
    public static T Monkey<T>(LevelScene s, Vector3 offset, bool withRig = true) where T : MonkeyBehaviour
    {
        var monkey = Put<T>(s, offset, withRig);
        (monkey.tag, monkey.monkeyAnimator) = ("Enemy", monkey.gameObject.AddComponent<Animator>());
        // DisableMonkey is bound to the "Die" state that EndDeath plays.
        monkey.monkeyAnimator.AddBehaviour("Die", ScriptableObject.CreateInstance<DisableMonkey>());
        return monkey;
    }

    // The controller's Die transition after the trigger, then the end of the death state.
    public static void EndDeath(MonkeyBehaviour monkey)
    {
        // "Die" then "Gone", with one Step after each, so each state's behaviours run before the
        // next state is played.
        foreach (var state in new[] { "Die", "Gone" })
        {
            monkey.monkeyAnimator.Play(state);
            EngineHost.Step();
        }
    }

    // A prefab the level spawns (bursts, loot, shots), counted by Count(name).
    public static GameObject Spawned(LevelScene s, string name)
    {
        // The object is created under the inactive prefab holder, so the template itself never
        // runs.
        var go = s.Prefab(name);
        // A 0.5-second Animation clip named after the prefab.
        go.AddComponent<Animation>().clip = new AnimationClip(name, 0.5f);
        return go;
    }

    /// <summary>
    /// Counts clones only: for "Loot" it counts objects named "Loot(Clone)", never the template
    /// named "Loot".
    /// </summary>
    public static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");

    /// <summary>
    /// A drop table with one entry, whose prefab is the spawned "Loot" template.
    /// </summary>
    public static ObjectDropInfo Loot(LevelScene s)
    {
        var info = ScriptableObject.CreateInstance<ObjectDropInfo>();
        info.dropObject = new[] { new ObjectDrop { objectPrefab = Spawned(s, "Loot") } };
        return info;
    }

    /// <summary>
    /// The mission is set on LevelSettings.Instance before the UserMissionManager object is
    /// created. Each flag defaults to false.
    /// </summary>
    public static void Missions(bool kill = false, bool save = false, bool untouched = false)
    {
        var mission = LevelSettings.Instance.mission = ScriptableObject.CreateInstance<UserMission>();
        (mission.countMonkeyKills, mission.countResques, mission.countUndamaged) = (kill, save, untouched);
        new GameObject("Missions").AddComponent<UserMissionManager>();
    }

    // A caged dragon: the cage holds the prisoner, whose circle the dragon must stay in.
    public static DragonSave Cage(LevelScene s, Vector3 offset, CageType type)
    {
        // The level canvas is tagged "IngameCanvas" first.
        s.menu.tag = "IngameCanvas";
        var prisoner = new GameObject("Prisoner", typeof(AudioSource));
        prisoner.transform.SetParent(new GameObject("Cage").transform, false);
        // The cage sits at the dragon's position plus offset, and the prisoner at the cage's local
        // origin.
        prisoner.transform.parent.position = s.dragon.transform.position + offset;
        var circle = prisoner.AddComponent<CircleCollider2D>();
        (circle.isTrigger, circle.radius) = (true, 6f);
        var save = prisoner.AddComponent<DragonSave>();
        save.dragonCageState = prisoner.AddComponent<DragonCageState>();
        save.dragonCageState.cageState = new DragonCageInfo { cageType = type };
        (save.circleImage, save.radius, save.flyingDragon) = (Go("Circle", prisoner.transform).AddComponent<Image>(), Go("Radius", prisoner.transform), Go("Flying"));
        save.circleImage.enabled = false;
        save.dragonEscape = prisoner.AddComponent<Animation>();
        save.dragonEscape.AddClip(new AnimationClip("prisoner_escape", 0.5f), "prisoner_escape");
        save.escapeSounds = new[] { new AudioAttributeClass() };
        // _clip is private on the sound classes, so Set writes it: a 1-second escape clip and a
        // 2-second progress clip.
        Set(save.escapeSounds[0], "_clip", new AudioClip("escape", 1f));
        Set(save.progressBarSounds, "_clip", new AudioClip("progress", 2f));
        return save;
    }

    /// <summary>
    /// The level-end objects returned to a test, which can then read them or click the buttons.
    /// </summary>
    public class End
    {
        public LevelEndTriggerAnimation pedestal;
        public PositiveLevelEndUI ui;
        public GameMissionPanelUI results;
        public LevelEndPickUp medals;
        public GameObject restart, close, map;
    }

    // The camera stops at the dragon's x plus at; the dragon flies down to the pedestal ahead.
    public static End LevelEnd(LevelScene s, float at)
    {
        // The pedestal sits 6 units past the camera stop and 2 below the dragon. For example, at =
        // 10 puts a 10 × 10 stop trigger at the dragon's x + 10 and the pedestal at x + 16, y - 2.
        var e = new End { pedestal = Put<LevelEndTriggerAnimation>(s, new Vector3(at + 6, -2)) };
        e.pedestal.target = e.pedestal.transform;
        e.pedestal.cameraStopTrigger = Put<TriggerObject>(s, new Vector3(at, 0), size: 10f);
        e.pedestal.collectablesManagerForLevelEnd = e.pedestal.gameObject.AddComponent<CollectablesManagerForLevelEnd>();
        // A RotateGameObject named "Reward" is placed on the pedestal.
        new GameObject("Reward").AddComponent<RotateGameObject>().transform.position = e.pedestal.transform.position;

        var ui = e.ui = s.positiveEnd.AddComponent<PositiveLevelEndUI>();
        var t = s.positiveEnd.transform;
        ui.lootParent = Go("Loot", t).AddComponent<Animation>().rectTransform();
        ui.lootParent.GetComponent<Animation>().AddClip(new AnimationClip("Loot_boom", 0.5f), "Loot_boom");
        ui.quantityText = Go("Quantity", t, false).AddComponent<Animation>().rectTransform();
        ui.quantityText.GetComponent<Animation>().AddClip(new AnimationClip("Loot_text", 0.5f), "Loot_text");
        ui.resourceQuantityText = ui.quantityText.gameObject.AddComponent<Text>();
        (ui.lvlEndPanel, ui.coinsTargetPos) = (Go("EndPanel", t, false).transform.rectTransform(), Go("CoinsTarget", t).transform.rectTransform());
        ui.coinsSprite = new Sprite("coin");
        // Two flying images under the loot parent, each with a disabled ResourceRandomPathMoveUI.
        ui.targetImages = Enumerable.Range(0, 2).Select(i => Go("Flying" + i, ui.lootParent).AddComponent<Image>()).ToArray();
        foreach (var image in ui.targetImages) image.gameObject.AddComponent<ResourceRandomPathMoveUI>().enabled = false;
        e.restart = ui.restartButton = Go("Restart", t, false);
        // The restart button calls RestartLevel on the level menu with false, through a persistent
        // listener.
        e.restart.AddComponent<Button>().onClick.AddPersistentListener(s.menu, "RestartLevel", false);
        (e.close, e.map) = (ui.closeButton, ui.levelSelectorButton) = (Go("Close", t, false), Go("Map", t, false));

        var r = e.results = ui.lvlEndPanel.gameObject.AddComponent<GameMissionPanelUI>();
        var shake = r.gameObject.AddComponent<Animator>();
        (r.saveAllMission, r.killAllMission, r.stayUntouchedMission) = (Result("SaveAll", shake), Result("KillAll", shake), Result("Untouched", shake));
        r.killAllStatsParent = Go("KillAllStats", r.transform);

        var m = e.medals = new GameObject("PedestalMedals").AddComponent<LevelEndPickUp>();
        (m.badSaveAllObject, m.killAllObject, m.shieldObject) = (Go("BadSaveAll", m.transform, false), Go("KillAll", m.transform, false), Go("Shield", m.transform, false));
        m.shieldObject.AddComponent<Animator>();
        return e;
    }

    /// <summary>
    /// The completed and failed marks start hidden. The completed mark's LevelEndAnimationEvents
    /// points back at the shared shake animator.
    /// </summary>
    static MissionObjectUI Result(string name, Animator shake)
    {
        var mission = Go(name, shake.transform).AddComponent<MissionObjectUI>();
        var t = mission.transform;
        (mission.missionValues, mission.effect, mission.infoButton) = (Go("Values", t).AddComponent<Text>(), Go("Effect", t, false), Go("Info", t));
        (mission.missionCompleted, mission.missionFailed) = (Go("Completed", t, false), Go("Failed", t, false));
        mission.missionCompleted.AddComponent<Animator>();
        mission.missionCompleted.AddComponent<LevelEndAnimationEvents>().parentAnimator = shake;
        return mission;
    }

    // The kill-all reminder modal, shown under the canvas at take-off.
    public static void KillAllReminder(LevelScene s)
    {
        var controller = new GameObject("Reminders").AddComponent<MissionReminderController>();
        controller.parentForNewModal = s.menu.transform;
        // The modal is built under the inactive prefab holder as a template and is shown only
        // through the controller's parent.
        var modal = Go("KillAllReminder", s.prefabs).AddComponent<MissionReminderModalKillAll>();
        // The modal's fields are private, so Set writes each one.
        Set(modal, "_animator", modal.gameObject.AddComponent<Animator>());
        Set(modal, "_counterUi", Go("Count", modal.transform).AddComponent<Text>());
        Set(modal, "_counterTotalUi", Go("Total", modal.transform).AddComponent<Text>());
        controller.reminderPrefabs = new MissionReminderModal[] { modal };
    }
}
