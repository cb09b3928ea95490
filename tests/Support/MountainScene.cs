// Builders of the mountain screen (cages, smiths, hill slots) and of the shops, shared by MountainTests and ShopTests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the mountain screen and shops for tests and wraps cage saves, drags and wallet access.
/// </summary>
public abstract class MountainTest : GameTest
{
    /// <summary>
    /// The references BuildMountain hands back to a test.
    /// </summary>
    protected class Mountain
    {
        public MonoBehaviour Inventory; public HorizontalScrollRectSnap Scroll; public Text Name; public InfoPanelUI Info;
        public SmithCageBreaker Smith, LeftSmith; public DragonHillInfoUI[] Slots; public Transition Transition;
    }

    /// <summary>Objects under this inactive holder are prefabs: they never run, their clones do.</summary>
    protected Transform Prefabs;
    /// <summary>
    /// Assigned by Basics.
    /// </summary>
    protected InAppManager Shop;

    protected static RectTransform Rect(string name, Transform parent = null, Vector3 at = default)
    {
        var t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        if (parent != null) t.SetParent(parent, false);
        // The position is set after parenting, so at is local to the parent; it defaults to zero.
        t.localPosition = at;
        return t;
    }

    /// <summary>
    /// Uses a runtime listener (AddListener), not a persistent one.
    /// </summary>
    protected static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var button = Ui<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    static CollectedResourcesManager Wallet => CollectedResourcesManager.Instance;
    /// <summary>
    /// Reads and writes go straight to the wallet singleton.
    /// </summary>
    protected static int Coins { get => Wallet.CoinsCount; set => Wallet.CoinsCount = value; }
    protected static int Gems { get => Wallet.GemsCount; set => Wallet.GemsCount = value; }

    protected static void Click(Component c) => EventSystem.Click(c.gameObject);

    /// <summary>Camera, sounds, sound players and the in-app shop with its panels.</summary>
    protected void Basics()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Sounds();
        Make<LevelSelectorSounds>();
        Make<LevelCanvasSounds>();
        // The prefab holder is made inactive right after creation, so cage prefabs created under
        // it never run.
        Prefabs = new GameObject("Prefabs").transform;
        Prefabs.gameObject.SetActive(false);
        Shop = Make<InAppManager>();
        Shop.inAppInfo = ScriptableObject.CreateInstance<InAppInfo>();
        // Each buy panel's button calls the shop's own buy method.
        Shop.coinsBuyPanel = BuyPanel("CoinsPanel", Shop.BuyCoins);
        Shop.gemsBuyPanel = BuyPanel("GemsPanel", Shop.BuyGems);
        Shop.adsErrorPanel = Ui<AdsErrorPanelUi>("AdsErrorPanel");
        Shop.adsErrorPanel.gameObject.AddComponent<Animator>();
        Button("Close", Shop.adsErrorPanel.transform, Shop.HideErrorPanel);
        Shop.adsErrorPanel.gameObject.SetActive(false);
    }

    static BuyPanelUI BuyPanel(string name, UnityEngine.Events.UnityAction buy)
    {
        // Built hidden, with one "Buy" button that calls buy; BuyButton returns the first Button
        // found under the panel.
        var panel = Ui<BuyPanelUI>(name);
        panel.gameObject.AddComponent<Animator>();
        panel.howMuchAdd = Ui<Text>("Amount", panel.transform);
        panel.price = Ui<Text>("Price", panel.transform);
        Button("Buy", panel.transform, buy);
        panel.gameObject.SetActive(false);
        return panel;
    }

    protected static Button BuyButton(BuyPanelUI panel) => panel.GetComponentInChildren<Button>();

    protected GameObject CagePrefab(CageType type)
    {
        // Named after the kind, e.g. "WARRIOR_FIREBALLCage", and placed under the inactive prefab
        // holder.
        var cage = Ui<DraggableCage>(type + "Cage", Prefabs);
        cage.gameObject.AddComponent<Image>();
        cage.gameObject.AddComponent<CanvasGroup>();
        cage.gameObject.AddComponent<Animator>();
        cage.outlineSpriteRenderer = Make<SpriteRenderer>("Outline", cage.transform);
        cage.outlineSpriteRenderer.gameObject.SetActive(false);
        cage.newStateObject = Rect("New", cage.transform).gameObject;
        cage.dragonToMove = Ui<Animator>("Dragon", cage.transform).transform;
        cage.dragonNameLocalizationKey = type.ToString();
        // Opening this cage is worth 50 coins.
        cage.coinsBonus = 50;
        // The curve falls linearly from 1 at t = 0 to 0 at t = 1.
        cage.dragonMoveToPosCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        return cage.gameObject;
    }

    protected static SmithCageBreaker Smith(string name, Vector3 at)
    {
        var smith = Ui<SmithCageBreaker>(name);
        smith.transform.position = at;
        smith.dropZone = Ui<DropZone>(name + "Zone", smith.transform);
        smith.dropZone.gameObject.AddComponent<Image>().enabled = false; // its outline, shown while a cage is dragged
        smith.dropZone.cagePreviewImage = Ui<Image>("Preview", smith.transform);
        // The timer is named "Timer" plus the smith's name and starts hidden. Its "SpeedUp" button
        // calls the smith's SpeedUpCage, and the SpeedUp helper finds that button by its name.
        var timer = smith.timerObject = Ui<CageTimerUI>("Timer" + name, smith.transform);
        timer.gameObject.AddComponent<Animator>();
        timer.timerText = Ui<Text>("Time", timer.transform);
        timer.speedUpCostText = Ui<Text>("Cost", timer.transform);
        timer.timerSlider = Ui<Image>("Slider", timer.transform);
        timer.freeSpeedUpPlate = Rect("Free", timer.transform).gameObject;
        Button("SpeedUp", timer.transform, smith.SpeedUpCage);
        timer.gameObject.SetActive(false);
        return smith;
    }

    protected static DragonHillInfoUI Slot(CageType type, Vector3 at, bool dragonOnHill = false)
    {
        var slot = Ui<DragonHillInfoUI>(type + "Slot");
        slot.transform.position = at;
        slot.cageType = type;
        slot.dragonObject = Rect("Dragon", slot.transform).gameObject;
        // The dragon object shows only when dragonOnHill is set; the question mark is always
        // active.
        slot.dragonObject.SetActive(dragonOnHill);
        slot.questionObject = Rect("Question", slot.transform).gameObject;
        slot.gameObject.AddComponent<WariorSiluet>();
        return slot;
    }

    /// <summary>Two smiths, a hill slot per kind (the first with its warrior's info), the cage inventory
    /// (or the first mountain's) and its snap scroll, the mountain's scroll and its transition.</summary>
    protected Mountain BuildMountain(bool firstMountain, params CageType[] kinds)
    {
        var m = new Mountain();
        // All setup runs inside EngineHost.Build; the returned Mountain is filled in as the
        // callback assigns its fields.
        EngineHost.Build(() =>
        {
            Basics();
            m.Smith = Smith("Center", Vector3.zero);
            m.LeftSmith = Smith("Left", new Vector3(-400f, 0f));
            // Slots are spaced 300 apart on y = 600: three kinds give (0, 600), (300, 600) and
            // (600, 600).
            m.Slots = kinds.Select((k, i) => Slot(k, new Vector3(300f * i, 600f))).ToArray();
            m.Info = Ui<InfoPanelUI>("InfoPanel");
            m.Info.missionInfo = Ui<Text>("Text", m.Info.transform);
            m.Info.gameObject.SetActive(false);
            var warrior = Make<WarriorInfoUI>();
            (warrior.dragon, warrior.infoPanel, warrior.showVideo) = (m.Slots[0], m.Info, false);
            (warrior.buttonInfo, warrior.warriorInfoLocalizationKey) = (Rect("Info").gameObject, "WarriorInfo");

            // One cage info with its prefab is made per kind; the smiths are listed center first,
            // then left.
            var (cages, smiths) = (kinds.Select(k => new CageInfoUI { type = k, cagePrefab = CagePrefab(k) }).ToArray(), new[] { m.Smith, m.LeftSmith });
            var inventory = new GameObject("Inventory");
            m.Scroll = Ui<HorizontalScrollRectSnap>("Cages");
            m.Scroll.transform.position = new Vector3(0f, -500f);
            m.Scroll.gameObject.AddComponent<ScrollRect>();
            m.Scroll.content = Rect("Content", m.Scroll.transform);
            m.Scroll.center = Rect("Center", m.Scroll.transform);
            m.Scroll.emblemaImage = Ui<Image>("Emblem");
            m.Scroll.dragonName = m.Name = Ui<Text>("Name");
            m.Scroll.infoPanel = m.Info;
            // Both inventory types are filled through dynamic, which needs them to have these
            // fields under the same names.
            dynamic inv = m.Inventory = (MonoBehaviour)inventory.AddComponent(firstMountain ? typeof(CageInventoryUIFirstMountain) : typeof(CageInventoryUI));
            (inv.cageInfo, inv.smiths, inv.dragonsHillInfo, inv.inventoryTransform) = (cages, smiths, m.Slots, m.Scroll.content);

            var mountain = Ui<VerticalScrollRectSnap>("Mountain");
            mountain.gameObject.AddComponent<ScrollRect>();
            mountain.content = Rect("Levels", mountain.transform);
            mountain.scrollDownDuration = 0.2f;
            m.Transition = Make<Transition>();
            m.Transition.gameObject.AddComponent<Animator>();
        });
        return m;
    }

    /// <summary>
    /// Unlike the meta tests' Cage, timeToOpen comes second and defaults to 7200 s.
    /// </summary>
    protected static DragonCageInfo Cage(CageType type, int timeToOpen = 7200, int opened = 0, int onSmith = 0) =>
        new DragonCageInfo { cageType = type, timeToOpen = timeToOpen, isSaved = 1, isOpened = opened, isOnDropZone = onSmith };

    protected static void SaveCages(params DragonCageInfo[] cages) =>
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(new Dictionary<string, List<DragonCageInfo>> { { "1:1", cages.ToList() } }));

    protected static List<DragonCageInfo> SavedCages() =>
        Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics")).Values.SelectMany(l => l).ToList();

    protected static DraggableCage[] CagesIn(Transform t) => t.GetComponentsInChildren<DraggableCage>();

    /// <summary>The player drags the cage from where it is and lets it go over the smith.</summary>
    protected static void Drop(DraggableCage cage, SmithCageBreaker smith) =>
        EventSystem.Drag(cage.gameObject, cage.transform.position, smith.transform.position, releasedOver: smith.dropZone.gameObject);

    /// <summary>Seconds the smith's timer shows as left.</summary>
    protected static double Left(SmithCageBreaker smith) => TimeSpan.Parse(smith.timerObject.timerText.text).TotalSeconds;

    protected static void SpeedUp(SmithCageBreaker smith) => Click(smith.timerObject.transform.Find("SpeedUp"));

    /// <summary>
    /// Returns the CurrentState of the Animator on the component's own object.
    /// </summary>
    protected static string State(Component c) => c.GetComponent<Animator>().CurrentState();
}
