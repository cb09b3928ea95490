// Builders of the meta-game tests: loot flight, daily reward modal, reminder bubble, cages, sounds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Static builders and helpers for the meta-game tests. Each builder creates fresh objects on every
/// call.
/// </summary>
public abstract class MetaScene : GameTest
{
    /// <summary>Prefabs lie under this inactive holder; their copies wake at the root.</summary>
    protected static Transform Shelf()
    {
        var shelf = new GameObject("Prefabs");
        shelf.SetActive(false);
        return shelf.transform;
    }

    /// <summary>
    /// Creates a RectTransform object; with no parent it stays at the root, and it is active unless
    /// active is false.
    /// </summary>
    protected static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A persistent listener calls the named method on target, passing arg when one is given.
    /// </summary>
    protected static Button ButtonTo(string name, Transform parent, UnityEngine.Object target, string method, object arg = null)
    {
        var button = Ui<Button>(name, parent);
        button.onClick.AddPersistentListener(target, method, arg);
        return button;
    }

    /// <summary>
    /// Reads the static non-public field evt of owner as a delegate and invokes it with args. A
    /// null value (no subscribers) invokes nothing; a missing field throws on the null FieldInfo.
    /// </summary>
    protected static void Raise(Type owner, string evt, params object[] args) =>
        ((Delegate)owner.GetField(evt, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))?.DynamicInvoke(args);

    /// <summary>The gates report every medal in, as GatesUI does when the map's transition ends.</summary>
    protected static void GatesDone() => Raise(typeof(GatesUI), "OnAllMedalsAttached");

    /// <summary>
    /// The clip is registered under name in the asset's clip list, so lookups by that name find it;
    /// the length defaults to 1 s.
    /// </summary>
    protected static AudioClip NamedClip(MusicManagerAssetLoader sounds, string name, float length = 1f)
    {
        var clip = new AudioClip(name, length);
        sounds.MusicManagerAsset.audioClips.Add(new AudioWrapper { name = name, clip = clip });
        return clip;
    }

    protected static AudioMixerGroup NamedGroup(MusicManagerAssetLoader sounds, string name)
    {
        var group = new AudioMixerGroup(name);
        sounds.MusicManagerAsset.audioMixerGroups.Add(new MixerGroupWrapper { name = name, mixerGroup = group });
        return group;
    }

    /// <summary>
    /// Returns every currently found AudioSource named "TempAudio".
    /// </summary>
    protected static List<AudioSource> TempSources() =>
        UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.name == "TempAudio").ToList();

    /// <summary>The map's loot flight, banking coinsToAdd/gemsToAdd into the wallet.</summary>
    protected static CoinsFlyUI LootFlight()
    {
        var fly = Ui<CoinsFlyUI>("CoinsFlyUI");
        // Each flyer gets a 0.3 s "map_collecteble_1" clip on its own Animation.
        RectTransform Flyer(string name, Transform parent)
        {
            var anim = Node(name, parent).AddComponent<Animation>();
            anim.AddClip(new AnimationClip("map_collecteble_1", 0.3f), "map_collecteble_1");
            return anim.GetComponent<RectTransform>();
        }
        // Both fly parents start inactive with an EventTrigger. Unlike the map's version, no cage
        // info is set here and the counts sit under the shared loot parent.
        fly.coinsAndGemsFlyParent = Node("LootFly", fly.transform, false).GetComponent<RectTransform>();
        fly.coinsAndGemsFlyParent.gameObject.AddComponent<EventTrigger>();
        fly.coinsFlyObject = Flyer("Coins", fly.coinsAndGemsFlyParent);
        fly.gemsFlyObject = Flyer("Gems", fly.coinsAndGemsFlyParent);
        fly.coinsTargetObject = Node("CoinsTarget", fly.transform).GetComponent<RectTransform>();
        fly.gemsTargetObject = Node("GemsTarget", fly.transform).GetComponent<RectTransform>();
        fly.cageFlyParent = Node("CageFly", fly.transform, false).GetComponent<RectTransform>();
        fly.cageFlyParent.gameObject.AddComponent<EventTrigger>();
        fly.cageParentObject = Node("Cages", fly.cageFlyParent).GetComponent<RectTransform>();
        fly.cageTargetObject = Node("CagesTarget", fly.transform).GetComponent<RectTransform>();
        fly.coinsCount = Ui<Text>("CoinsCount", fly.coinsAndGemsFlyParent);
        fly.gemsCount = Ui<Text>("GemsCount", fly.coinsAndGemsFlyParent);
        fly.flyDuration = 0.5f;
        return fly;
    }

    /// <summary>A map holding the shop (InAppManager), the loot flight and the daily reward manager.</summary>
    protected static DaylyRewardManager DailyRewardMap()
    {
        // The live objects are made first: sounds, selector sounds, a shop named "MapShop" and the
        // loot flight. Only then is the modal built as a prefab on an inactive shelf.
        Sounds();
        Make<LevelSelectorSounds>();
        Make<InAppManager>("MapShop");
        LootFlight();
        var shelf = Shelf();
        var modal = Node("DaylyRewardModal", shelf).AddComponent<DaylyRewardModal>();
        modal.animator = modal.gameObject.AddComponent<Animator>();
        modal.rootBody = Node("Body", modal.transform);
        modal.coloredBack = Node("Back", modal.transform);
        modal.regularRewardText = Ui<Text>("Regular", modal.rootBody.transform);
        modal.bigRewardText = Ui<Text>("Big", modal.rootBody.transform);
        // Button order is take, ad, close; ModalButton looks them up by name.
        modal.allButtons = new[]
        {
            ButtonTo("TakeButton", modal.rootBody.transform, modal, "ButtonRegularRewardClick"),
            ButtonTo("AdButton", modal.rootBody.transform, modal, "ButtonBigRewardClick"),
            ButtonTo("CloseButton", modal.rootBody.transform, modal, "CloseButtonClick"),
        };
        modal.senderPrefab = Make<DaylyRewardGiveSender>("Sender", shelf);
        // A second InAppManager with an error panel is kept as a prefab on the shelf and handed to
        // the modal, apart from the live "MapShop".
        var shop = Node("AdsErrorShop", shelf).AddComponent<InAppManager>();
        shop.adsErrorPanel = Node("AdsError", shop.transform, false).AddComponent<AdsErrorPanelUi>();
        shop.adsErrorPanel.gameObject.AddComponent<Animator>();
        ButtonTo("Ok", shop.adsErrorPanel.transform, shop, "HideErrorPanel");
        modal.inAppManagerPrefab = shop;
        var manager = Make<DaylyRewardManager>();
        manager.modalPrefab = modal;
        return manager;
    }

    /// <summary>
    /// FindObjectOfType skips inactive objects, so this returns the modal's active copy, not the
    /// prefab on the shelf, or null if none exists.
    /// </summary>
    protected static DaylyRewardModal LiveModal => UnityEngine.Object.FindObjectOfType<DaylyRewardModal>();

    /// <summary>
    /// First throws if no button has that name.
    /// </summary>
    protected static Button ModalButton(string name) => LiveModal.allButtons.First(b => b.name == name);

    protected static DragonReminderUnit Remind(CageType type, ReminderType kind, string text) =>
        new DragonReminderUnit { cageType = type, reminderType = kind, text = text };

    /// <summary>The map's dragon reminder bubble, with its reminders in priority order.</summary>
    protected static DragonReminderMessageSystem ReminderBubble(params DragonReminderUnit[] reminders)
    {
        var list = ScriptableObject.CreateInstance<RemindersForDragonRemindSystemInPriorityOrder>();
        // The private "reminders" field is set by reflection, and the order of the arguments is
        // kept.
        typeof(RemindersForDragonRemindSystemInPriorityOrder).GetField("reminders", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(list, reminders);
        var system = Ui<DragonReminderMessageSystem>("DragonReminder");
        system.reminders = list;
        system.rootObject = Node("Bubble", system.transform, false);
        system.textField = Ui<Text>("Text", system.rootObject.transform);
        system.facePoint = Node("Face", system.rootObject.transform).transform;
        system.iconPoint = Node("Icon", system.rootObject.transform).transform;
        system.animatedObjects = new[] { Node("BubbleBody", system.rootObject.transform).AddComponent<Animator>() };
        // The bubble root starts hidden; its close button calls OpenCloseReminder with false.
        ButtonTo("Close", system.rootObject.transform, system, "OpenCloseReminder", false);
        return system;
    }

    /// <summary>
    /// Every cage is marked saved. By default it is unopened, not on a smith, and opens after 3600
    /// s.
    /// </summary>
    protected static DragonCageInfo Cage(CageType type, int opened = 0, int onSmith = 0, int timeToOpen = 3600) =>
        new DragonCageInfo { cageType = type, isSaved = 1, isOpened = opened, isOnDropZone = onSmith, timeToOpen = timeToOpen };

    /// <summary>Saves the rescued cages as the levels and the mountain save them.</summary>
    protected static void SaveCages(params DragonCageInfo[] cages) =>
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(
            new Dictionary<string, List<DragonCageInfo>> { { "level_A1.1", cages.ToList() } }, false));
}
