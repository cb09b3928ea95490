// J10-J12: ability upgrades for coins, coins for gems and gems for money, the pre-level booster dragons on ropes.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its UI in code through EngineHost.Build and steps the host once so the
/// components wake. It then clicks and reads back texts, PlayerPrefs and the wallet.
/// </summary>
public class ShopTests : MountainTest
{
    UpgradePanelUI StoneUpgradesOnTheHill()
    {
        UpgradePanelUI ui = null;
        EngineHost.Build(() =>
        {
            Basics();
            ui = Make<UpgradePanelUI>();
            ui.upgradePanel = Rect("UpgradePanel").gameObject;
            // Each upgrade's buy button calls the panel's own buy method, so a click runs
            // UpgradePanelUI's price and wallet logic.
            ui.firstUpgrade = Upgrade(CageType.MASTER_STONE_DURATION, ui.upgradePanel.transform, ui.BuyDurationUpgrade);
            ui.secondUpgrade = Upgrade(CageType.MASTER_STONE_ADDITIONAL_CIRCLE, ui.upgradePanel.transform, ui.BuySecondUpgrade);
            ui.upgradeButton = Button("Upgrade", null, ui.ShowUpgradePanel).gameObject;
            // The panel starts hidden; the click on the upgrade button after Step is what opens
            // it, as the first test asserts.
            ui.upgradePanel.SetActive(false);
        });
        EngineHost.Step();
        Click(ui.upgradeButton.transform);
        return ui;
    }

    static UpgradeInfo Upgrade(CageType type, Transform panel, UnityEngine.Events.UnityAction buy)
    {
        var up = Ui<UpgradeUI>(type + "Upgrade", panel);
        (up.buyButton, up.buyCost, up.upgradeLvlImage) = (Button("Buy", up.transform, buy), Ui<Text>("Cost", up.transform), Images(up.transform));
        // All three level images start hidden, so the number shown active equals the saved level:
        // level 2 shows two.
        foreach (var image in up.upgradeLvlImage) image.gameObject.SetActive(false);
        up.progressLvlAnimator = up.gameObject.AddComponent<Animator>();
        // A one-clip controller gives the progress animator a state to play, 0.3 s long.
        up.progressLvlAnimator.runtimeAnimatorController = new RuntimeAnimatorController("Progress", new AnimationClip("0", 0.3f));
        // Each hill slot is placed at x = the type's enum value times 100, with maxLevel 3 to
        // match the three level images.
        return new UpgradeInfo { dragonHillInfoUI = Slot(type, new Vector3((int)type * 100f, 600f), true), upgardeUI = up, maxLevel = 3 };
    }

    static Image[] Images(Transform parent) => Enumerable.Range(0, 3).Select(n => Ui<Image>("Image" + n, parent)).ToArray();

    /// <summary>
    /// The shield and its satellites read one shared upgrades asset, so the levels saved on the
    /// hill set both the shield's duration and how many satellites show.
    /// </summary>
    static ShieldAbility ShieldInPlay()
    {
        var file = ScriptableObject.CreateInstance<ShieldUpgrades>();
        // Durations run 3, 4, 5 and 6 s by level. Level 1 gives 4 s, which the test checks by
        // finding the collider on at 3.5 s and off at 4.2 s.
        file.durationUpgradesLevels = new FloatUpgrades { level0 = 3f, level1 = 4f, level2 = 5f, level3 = 6f };
        file.additionalCirclesUpgradesLevels = new FloatUpgrades { level0 = 0f, level1 = 1f, level2 = 2f, level3 = 3f };
        (file.durationCageType, file.additionalCirclesCageType) = (CageType.MASTER_STONE_DURATION, CageType.MASTER_STONE_ADDITIONAL_CIRCLE);
        var shield = Make<ShieldAbility>("Shield");
        shield.gameObject.AddComponent<CircleCollider2D>();
        shield.shieldUpgradesFile = file;
        var satellites = shield.additionalSatellites = Make<AdditionalSatellites>("Satellites", shield.transform);
        satellites.shieldUpgradesFile = file;
        satellites.satellites = Enumerable.Range(0, 3).Select(i => Make<ShieldSattelite>("Satellite" + i, satellites.transform)).ToArray();
        foreach (var s in satellites.satellites) s.gameObject.AddComponent<CircleCollider2D>();
        // The dragon's animator carries ActivateShieldAbility on its Shield state; playing that
        // state is what starts the shield in the test.
        Make<Animator>("Dragon").AddBehaviour("Shield", ScriptableObject.CreateInstance<ActivateShieldAbility>());
        return shield;
    }

    [Fact] // J10: upgrades bought on the hill with coins are kept and change the shield in the next level
    public void UpgradesBoughtWithCoinsChangeTheShieldInPlay()
    {
        Coins = 5000;
        ShieldAbility shield = null;
        // The level's builder runs only when its scene loads, so shield stays null until the
        // LoadScene below.
        BuildList(("FullMountain", null), ("level_A1.1", () => shield = ShieldInPlay()));
        var panel = StoneUpgradesOnTheHill();
        var (duration, circles) = (panel.firstUpgrade.upgardeUI, panel.secondUpgrade.upgardeUI);
        Assert.True(panel.upgradePanel.activeSelf);
        Assert.Equal(("1500", "1500"), (duration.buyCost.text, circles.buyCost.text));

        Click(duration.buyButton);
        Click(circles.buyButton);
        EngineHost.Run(0.5f);
        // 5000 coins less two buys at 1500 each leaves 2000; both prices then step to the level-1
        // price, 2500.
        Assert.Equal(2000, Coins);
        Assert.Equal(("2500", "2500"), (duration.buyCost.text, circles.buyCost.text));
        Assert.True(duration.upgradeLvlImage[0].gameObject.activeSelf);

        SceneManager.LoadScene("level_A1.1");
        EngineHost.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("MASTER_STONE_DURATION"));
        // The circles upgrade at level 1 gives 1 additional circle, so only the first of the three
        // satellites is active.
        Assert.Equal(new[] { true, false, false }, shield.additionalSatellites.satellites.Select(s => s.gameObject.activeSelf));
        Object.FindObjectOfType<Animator>().Play("Shield");
        EngineHost.Run(3.5f);
        Assert.True(shield.GetComponent<CircleCollider2D>().enabled);
        EngineHost.Run(0.7f);
        Assert.False(shield.GetComponent<CircleCollider2D>().enabled);
    }

    [Theory] // J10 rule: the price follows the saved level; at the max level the buy button is gone
    [InlineData(0, "1500")]
    [InlineData(2, "4000")]
    [InlineData(3, null)]
    public void UpgradePriceFollowsTheLevelUpToTheMax(int level, string price)
    {
        // Prices by saved level: level 0 costs 1500, level 1 costs 2500 and level 2 costs 4000.
        // Level 3 equals maxLevel and hides the button.
        PlayerPrefs.SetInt("MASTER_STONE_DURATION", level);
        var up = StoneUpgradesOnTheHill().firstUpgrade.upgardeUI;
        Assert.Equal(price != null, up.buyButton.gameObject.activeSelf);
        if (price != null) Assert.Equal(price, up.buyCost.text);
        Assert.Equal(level, up.upgradeLvlImage.Count(i => i.gameObject.activeSelf));
    }

    [Fact] // J11: short of coins, the coin panel sells the gap for gems; buying it finishes the upgrade
    public void CoinPanelSellsTheGapForGemsAndFinishesTheUpgrade()
    {
        (Coins, Gems) = (1000, 3);
        var panel = StoneUpgradesOnTheHill();
        Click(panel.firstUpgrade.upgardeUI.buyButton);
        Assert.True(Shop.coinsBuyPanel.gameObject.activeSelf);
        // The upgrade costs 1500 against 1000 coins, so the panel offers the 500-coin gap, priced
        // at 2 gems.
        Assert.Equal(("500", "2"), (Shop.coinsBuyPanel.howMuchAdd.text, Shop.coinsBuyPanel.price.text));

        Click(BuyButton(Shop.coinsBuyPanel));
        EngineHost.Step();
        // 1000 + 500 - 1500 leaves 0 coins and 3 - 2 leaves 1 gem; the upgrade reaches level 1 and
        // shows its next price, 2500.
        Assert.Equal((0, 1), (Coins, Gems));
        Assert.Equal(1, panel.firstUpgrade.level);
        Assert.Equal("2500", panel.firstUpgrade.upgardeUI.buyCost.text);
        Assert.Equal("modal_out", State(Shop.coinsBuyPanel));
    }

    [Fact] // J11: short of gems, the gem panel offers gems for money; billing answers unpaid, so the wallet and the upgrade stay
    public void GemsForMoneyStayUnpaid()
    {
        // No coins or gems are set here; the coin panel's buy then opens the gem panel rather than
        // paying.
        var panel = StoneUpgradesOnTheHill();
        Click(panel.firstUpgrade.upgardeUI.buyButton);
        Click(BuyButton(Shop.coinsBuyPanel));
        Assert.True(Shop.gemsBuyPanel.gameObject.activeSelf);
        Assert.Equal(("1000", "$0.99"), (Shop.gemsBuyPanel.howMuchAdd.text, Shop.gemsBuyPanel.price.text));

        Click(BuyButton(Shop.gemsBuyPanel));
        EngineHost.Step();
        // One billing attempt is made, while coins and gems read 0, the upgrade stays at level 0
        // and the gem panel plays no state.
        Assert.Equal(1, PurchaseManager.Attempts);
        Assert.Equal((0, 0), (Coins, Gems));
        Assert.Equal(0, panel.firstUpgrade.level);
        Assert.Null(State(Shop.gemsBuyPanel));
    }

    /// <summary>
    /// Builds the pre-level shop: four booster rows, four rope dragons and a fire-dragon appear
    /// point. It adds a Companions holder with one companion slot at x = -100 and fire and ice
    /// companion prefabs.
    /// </summary>
    BoosterManagerUI BoosterShop()
    {
        BoosterManagerUI ui = null;
        EngineHost.Build(() =>
        {
            Basics();
            Make<BoosterManager>();
            ui = Make<BoosterManagerUI>();
            ui.totalCoinsText = Ui<Text>("Coins");
            (ui.adsBooster, ui.heartShieldBooster, ui.furyBooster, ui.fireWaveBooster) = (Booster("Ads"), Booster("Heart"), Booster("Fury"), Booster("FireWave"));
            (ui.fireDragonInfoUi, ui.stoneDragonInfoUi) = (RopeDragon("Fire", ui), RopeDragon("Stone", ui));
            (ui.electroDragonInfoUi, ui.iceDragonInfoUi) = (RopeDragon("Electro", ui), RopeDragon("Ice", ui));
            ui.fireDragonAppearPosition = Rect("Appear", null, new Vector3(0f, 300f));
            var companions = Make<Companions>();
            companions.dragons = new[] { Rect("Companion0", companions.transform, new Vector3(-100f, 0f)).gameObject };
            companions.fireBoosterDragonPrefab = Rect("FireCompanion", Prefabs).gameObject;
            companions.iceBoosterDragonPrefab = Rect("IceCompanion", Prefabs).gameObject;
        });
        EngineHost.Step();
        return ui;
    }

    static BoosterInfoUI Booster(string name)
    {
        var b = Ui<BoosterInfoUI>(name);
        (b.boosterCostText, b.boosterBuyButton, b.boughtStatsImage) = (Ui<Text>("Cost", b.transform), Ui<Button>("Buy", b.transform), Ui<Image>("Bought", b.transform));
        b.chargesImage = Images(b.transform);
        return b;
    }

    /// <summary>
    /// The first companion slot of the Companions object in the scene; the rope-dragon tests check
    /// whether it is active.
    /// </summary>
    static GameObject Companion => Object.FindObjectOfType<Companions>().dragons[0];

    static BoosterDragonInfoUi RopeDragon(string name, BoosterManagerUI ui)
    {
        var d = Ui<BoosterDragonInfoUi>(name);
        (d.boosterPrice, d.numberLeft) = (Ui<Text>("Price", d.transform), Ui<Text>("Left", d.transform));
        d.animationObject = d.gameObject.AddComponent<Animator>();
        d.animationEvents = Ui<BoosterPanelDragonRope>("Rope", d.transform);
        // The dragon's button hands the dragon itself to BuyButtonDragonClick, so one handler
        // serves all four rope dragons.
        d.clickableButton = Button("Button", d.transform, () => ui.BuyButtonDragonClick(d));
        return d;
    }

    [Fact] // J12: a fire dragon on a rope sells a fire wave for coins; the ice dragon goes, a companion flies in
    public void FireDragonOnARopeSellsAFireWaveAndACompanionFliesIn()
    {
        SaveCages(Cage(CageType.WARRIOR_FIREBALL, opened: 1), Cage(CageType.WARRIOR_ICE, opened: 1));
        Coins = 450;
        var ui = BoosterShop();
        var (fire, ice) = (ui.fireDragonInfoUi, ui.iceDragonInfoUi);
        // The fire dragon shows one fire wave left at 300 coins. With fire and ice cages opened,
        // only those two rope dragons show.
        Assert.Equal(("1", "300", "450"), (fire.numberLeft.text, fire.boosterPrice.text, ui.totalCoinsText.text));
        Assert.True(ice.gameObject.activeSelf);
        Assert.False(ui.stoneDragonInfoUi.gameObject.activeSelf || ui.electroDragonInfoUi.gameObject.activeSelf);

        Click(fire.clickableButton);
        // 450 - 300 leaves 150. The click grants one fire-wave charge, sets the click trigger,
        // disables the button and hides the ice dragon.
        Assert.Equal(150, Coins);
        Assert.Equal(1, BoosterManager.Instance.FireWaveCharges);
        Assert.Equal("150", ui.totalCoinsText.text);
        Assert.True(fire.animationObject.IsTriggerSet("click"));
        Assert.False(fire.clickableButton.interactable);
        Assert.False(ice.gameObject.activeSelf);

        // After 2.2 s the companion slot is active and holds a fire companion clone at its local
        // origin.
        EngineHost.Run(2.2f);
        var companion = Companion;
        Assert.True(companion.activeSelf);
        Assert.Equal("FireCompanion(Clone)", companion.transform.GetChild(0).name);
        Assert.Equal(Vector3.zero, companion.transform.GetChild(0).localPosition);
        // With the counter event the shown count drops from 1 to 0; the end event hides the
        // dragon.
        fire.animationEvents.CounterChangedEvent(); // the rope clip's events
        fire.animationEvents.AnimationEndedEvent();
        Assert.Equal("0", fire.numberLeft.text);
        Assert.False(fire.gameObject.activeSelf);
    }

    // J12 rule: too few coins opens the coin panel; its purchase retries the fire wave, and the companion still comes;
    // left unbought, a cheaper magnet bought next brings no companion (mend)
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RopeDragonShortOfCoinsRetriesAfterTheCoinPanel(bool buyCoins)
    {
        SaveCages(Cage(CageType.WARRIOR_FIREBALL, opened: 1), Cage(CageType.WARRIOR_ELECTRO, opened: 1));
        (Coins, Gems) = (100, 1);
        var ui = BoosterShop();
        // The magnet's price is set to 100, so the 100 coins on hand cover it.
        EnemyScene.Set(BoosterManager.Instance, "magnetCost", 100);
        Click(ui.fireDragonInfoUi.clickableButton);
        Assert.Equal(0, BoosterManager.Instance.FireWaveCharges);
        // The fire wave costs 300 against 100 coins, so no charge is granted and the panel offers
        // the 200-coin gap.
        Assert.Equal("200", Shop.coinsBuyPanel.howMuchAdd.text);
        if (!buyCoins)
        {
            Click(ui.electroDragonInfoUi.clickableButton);
            EngineHost.Run(2.2f);
            Assert.Equal(1, BoosterManager.Instance.MagnetCharges);
            // The magnet is bought and charged, yet the companion slot stays inactive.
            Assert.False(Companion.activeSelf);
            return;
        }

        Click(BuyButton(Shop.coinsBuyPanel));
        EngineHost.Run(2.2f);
        Assert.Equal(1, BoosterManager.Instance.FireWaveCharges);
        // 100 + 200 - 300 leaves 0 coins, and the 200-coin gap costs the one gem.
        Assert.Equal((0, 0), (Coins, Gems));
        Assert.True(Companion.activeSelf);
    }
}
