// J21-J25, J30: a level played on the LevelScene rig.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FlightTests : GameTest
{
    // A level object with a trigger area, put at the dragon's position plus offset.
    static GameObject Put(LevelScene s, Vector3 offset, Type type)
    {
        var go = new GameObject(type.Name, typeof(CircleCollider2D), type);
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        go.transform.position = s.dragon.transform.position + offset;
        return go;
    }

    static T Put<T>(LevelScene s, Vector3 offset) where T : Component => Put(s, offset, typeof(T)).GetComponent<T>();

    static int Shown(LevelScene s) => s.heartFronts.FindAll(h => h.activeSelf).Count;

    // J21: the tap takes off; the camera flies its path (straight or along the spline) at its speed.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TapTakesOffAndTheCameraFliesItsPath(bool curve)
    {
        var s = LevelScene.Load(l => l.rig.moveByCurve = curve);
        var flown = 0;
        Character.CharacterFlyedUp += () => flown++;
        EngineHost.Run(1f);
        Assert.Equal(Vector3.zero, s.rig.transform.position);

        s.TakeOff();
        Assert.False(s.tap.gameObject.activeSelf);
        Assert.Equal(1, s.animator.TriggerSetCount("StartFly"));
        Assert.Equal(1, flown);
        EngineHost.Run(2f);
        Assert.Equal(10f, s.rig.transform.position.x, 0);
        Assert.True(EngineHost.RunUntil(() => (s.rig.transform.position - s.path[3].position).magnitude < 0.6f, 12f));
        Assert.InRange(Time.time, 13f, 15.5f);
    }

    // J21: the dragon's speed trigger or pick-up sets the camera's speed; the camera's zoom trigger zooms it.
    [Theory]
    [InlineData(typeof(CameraSpeedTrigger))]
    [InlineData(typeof(CameraSpeedPickUp))]
    public void SpeedAndZoomTriggersChangeTheCamera(Type speed)
    {
        var s = LevelScene.Load();
        s.TakeOff();
        Put(s, Vector3.zero, speed);
        var zoom = Put<CamTriggerZoom>(s, Vector3.zero);
        zoom.setZoomTo = 3f;
        EngineHost.Run(5.1f);
        Assert.Equal(10f, s.rig.GetTrueCameraSpeed());
        Assert.Equal(3f, s.camera.orthographicSize, 2);
        var x = s.rig.transform.position.x;
        EngineHost.Run(1f);
        Assert.Equal(10f, s.rig.transform.position.x - x, 0);
    }

    // J21: a teleport takes the camera to its exit, sets the dragon there, and the path goes on from the next point.
    [Fact]
    public void TeleportMovesTheCameraAndTheDragonToItsExit()
    {
        var s = LevelScene.Load();
        s.TakeOff();
        var gate = Put<NewTeleport>(s, Vector3.zero);
        gate.endPoint = new GameObject("Exit").transform;
        gate.endPoint.position = new Vector3(45, 5);
        gate.nextTrajectoryPoint = s.path[3];
        Assert.True(EngineHost.RunUntil(() => s.dragon.transform.position.y == 5f, 1.5f));
        Assert.Equal(45f, s.dragon.transform.position.x, 0);
        Assert.Equal(45f + 0.2f * 17.78f, s.rig.transform.position.x, 0);
        EngineHost.Run(2f);
        Assert.Equal(5f, s.rig.transform.position.y, 3);
        Assert.True(s.rig.transform.position.x > 55f);
    }

    // J22: the dragon goes as far as the pointer drags on the control area, stays in view; the camera offsets and speeds up.
    [Fact]
    public void DragonFollowsTheDragAndStaysInView()
    {
        var s = LevelScene.Load();
        s.TakeOff();
        var area = s.touch.gameObject;
        EventSystem.PointerDown(area, new Vector2(500, 500));
        EventSystem.PointerMove(new Vector2(500, 520));
        EngineHost.Run(0.2f);
        var start = s.dragon.transform.localPosition;
        for (var i = 1; i <= 10; i++)
        {
            EventSystem.PointerMove(new Vector2(500 + 20 * i, 520 + 10 * i));
            EngineHost.Step();
        }
        var moved = s.dragon.transform.localPosition - start;
        Assert.Equal(200 * 10f / 1080, moved.x, 2);
        Assert.Equal(100 * 10f / 1080, moved.y, 2);

        EventSystem.PointerMove(new Vector2(3000, 2000));
        EngineHost.Run(0.5f);
        var view = s.camera.WorldToViewportPoint(s.dragon.transform.position);
        Assert.Equal(0.95f, view.x, 3);
        Assert.InRange(view.y, 0.85f, 0.9f);
        Assert.Equal(s.rig.tweenSpeed * (1f + 0.65f / 0.7f), s.rig.CurrentCameraSpeed, 2);
        Assert.Equal(1f, s.camera.transform.localPosition.y, 3);
    }

    // J22 rule: a finger that lands on the ability button's corner doesn't steer.
    [Fact]
    public void FingerOnTheAbilityButtonDoesNotSteer()
    {
        var s = LevelScene.Load();
        s.TakeOff();
        var corner = new Vector2(1850, 50);
        Input.SetTouches(new Touch { fingerId = 0, position = corner });
        EventSystem.PointerDown(s.touch.gameObject, corner);
        EngineHost.Run(0.3f);
        var start = s.dragon.transform.localPosition;
        Input.SetTouches(new Touch { fingerId = 0, position = corner - new Vector2(300, -300), phase = TouchPhase.Moved });
        EngineHost.Run(0.3f);
        Assert.Equal(start, s.dragon.transform.localPosition);
    }

    // J23: a pick-up switches on its ability alone; after the eat animation it fires; bullets kill a monkey ahead.
    // J23 (mend): a shooter picked up while a finger holds the ability button fires at once (held); the fireball's
    // TryMakeShoot fires one bullet; J23/J10 (mend): one bought extra iceball shot goes up and down in turn (upgraded).
    [Theory]
    [InlineData(typeof(FireballPickUp), 0)]
    [InlineData(typeof(IceBallPickUp), 1)]
    [InlineData(typeof(ShieldPickUp), 2)]
    [InlineData(typeof(FlamePickUp), 3)]
    [InlineData(typeof(FireballPickUp), 0, true)]
    [InlineData(typeof(IceBallPickUp), 1, true)]
    [InlineData(typeof(IceBallPickUp), 1, false, true)]
    public void PickedUpAbilityFires(Type pickUp, int ability, bool held = false, bool upgraded = false)
    {
        var s = LevelScene.Load();
        if (upgraded)
        {
            PlayerPrefs.SetInt(CageType.MASTER_ICE_ADDITIONAL_DIRECTION.ToString(), 1);
            var file = s.dragon.iceballShooter.GetComponent<IceballShootingAbility>().iceballShooterUpgradesFile;
            file.additionalDirectionsCageType = CageType.MASTER_ICE_ADDITIONAL_DIRECTION;
            file.iceballAditionalDirectionsUpgradesLevels.level1 = new IcebalAditionalShotsUpgrade { aditionalShotsInARowNumber = 1 };
        }
        s.TakeOff();
        if (held)
        {
            Put(s, Vector3.zero, ability == 0 ? typeof(IceBallPickUp) : typeof(FireballPickUp));
            EngineHost.Run(0.1f);
            s.Eat();
            EventSystem.PointerDown(s.abilityButton.buttonProtect.gameObject, new Vector2(1850, 50));
            EngineHost.Run(0.2f);
        }
        var monkey = Monkey(s, new Vector3(8, 0));
        Put(s, Vector3.zero, pickUp);
        EngineHost.Run(0.1f);
        if (held) Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(ability == 0 ? typeof(FireBallBehaviour) : typeof(IceBallBullet)));
        var objects = new[] { s.dragon.fireballShooter, s.dragon.iceballShooter, s.dragon.shield, s.dragon.flame };
        Assert.Equal((AbilityManager.ActiveAbilities)ability, s.dragon.currentActiveAbility);
        for (var i = 0; i < 4; i++) Assert.Equal(i == ability, objects[i].activeSelf);

        s.Eat();
        if (ability == 2) s.animator.Play("ShieldCast");
        EngineHost.Run(1f);
        var button = s.abilityButton;
        Assert.True(button.sourceImage.enabled);
        Assert.Same(button.abilitySprites[ability].sourceSprite, button.sourceImage.sprite);
        Assert.InRange(button.circleImage.fillAmount, 0.5f, 0.9f);
        Assert.Equal(ability < 2 ? 1 : 0, monkey.monkeyAnimator.TriggerSetCount("Die"));
        if (upgraded)
        {
            var ys = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<IceBallBullet>(), b => b.transform.position.y - s.dragon.transform.position.y);
            Assert.Contains(ys, y => y > 1f);
            Assert.Contains(ys, y => y < -1f);
        }
        if (ability == 0)
        {
            var fireballs = UnityEngine.Object.FindObjectsOfType<FireBallBehaviour>().Length;
            s.dragon.fireballShooter.GetComponent<FireballShootingAbility>().TryMakeShoot();
            Assert.Equal(fireballs + 1, UnityEngine.Object.FindObjectsOfType<FireBallBehaviour>().Length);
        }
    }

    static MonkeyBehaviour Monkey(LevelScene s, Vector3 offset)
    {
        var monkey = Put<MonkeyBehaviour>(s, offset);
        monkey.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        monkey.monkeyAnimator = monkey.gameObject.AddComponent<Animator>();
        monkey.monkeyAnimator.AddBehaviour("Die", ScriptableObject.CreateInstance<DisableMonkey>());
        return monkey;
    }

    // J23 rule: the same ability picked again restarts its time once (the fireball's time doesn't run twice as fast).
    [Fact]
    public void SameAbilityAgainRestartsTheFireballOnce()
    {
        var s = LevelScene.Load();
        s.TakeOff();
        var ended = 0;
        AbilityManager.OnAbilityTimeIsUpCallback += () => ended++;
        var pickUp = Put<FireballPickUp>(s, Vector3.zero);
        EngineHost.Run(0.1f);
        s.Eat();
        EngineHost.Run(2.6f);
        s.Touch(pickUp.gameObject);
        EngineHost.Run(0.1f);
        s.Eat();
        EngineHost.Run(1f);
        Assert.Equal(0.8f, s.abilityButton.circleImage.fillAmount, 1);
        EngineHost.Run(3.5f);
        Assert.Equal(0, ended);
        EngineHost.Run(0.6f);
        Assert.Equal(1, ended);
    }

    // J24: coins of a group counted on the HUD; the last one's combo bonus flies to the counter with their total; the magnet pulls coins in;
    // gems taken are counted (mend); a group whose root is a coin too counts that coin once in its bonus (mend).
    [Fact]
    public void CoinsComboAndMagnetFillTheCounter()
    {
        CoinsCollectCombobonusListener group = null;
        var s = LevelScene.Load(l =>
        {
            group = new GameObject("CoinGroup").AddComponent<CoinsCollectCombobonusListener>();
            group.comboBonusPrefab = l.Prefab("ComboBonus");
            group.comboBonusPrefab.AddComponent<BonusMove>().targetPosition = new Vector3(0.1f, 0.9f);
            for (var i = 1; i <= 3; i++) Put<CoinCollectable>(l, new Vector3(1 + i, 0)).transform.SetParent(group.transform);
        });
        s.TakeOff();
        EngineHost.Run(1f);
        Assert.Equal("3", s.coins.text);
        Assert.Equal(0, group.transform.childCount);
        var flying = GameObject.Find("ComboBonus(Clone)");
        Assert.True(flying.activeSelf);
        Assert.True(EngineHost.RunUntil(() => !flying.activeSelf, 3f));
        Assert.Equal("6", s.coins.text);

        var magnet = new GameObject("Magnet").AddComponent<MagnetBehavior>();
        magnet.transform.SetParent(s.dragon.transform, false);
        magnet.colliderMask = 1 << GameLayers.COLLECTABLESLayer;
        magnet.circleRadius = 3f;
        magnet.moveObjectSpeed = 10f;
        Put<CoinCollectable>(s, new Vector3(0, 2.5f)).gameObject.layer = GameLayers.COLLECTABLESLayer;
        EngineHost.Run(1f);
        Assert.Equal("7", s.coins.text);

        Put<BlueGem>(s, Vector3.zero);
        Put<RedGem>(s, Vector3.zero);
        EngineHost.Run(0.2f);
        Assert.Equal("2", s.gems.text);

        EngineHost.Build(() =>
        {
            var second = Put<CoinCollectable>(s, new Vector3(2, 0)).gameObject.AddComponent<CoinsCollectCombobonusListener>();
            second.comboBonusPrefab = group.comboBonusPrefab;
            Put<CoinCollectable>(s, new Vector3(1, 0)).transform.SetParent(second.transform);
        });
        EngineHost.Run(1f);
        Assert.Equal("9", s.coins.text);
        flying = GameObject.Find("ComboBonus(Clone)");
        Assert.True(EngineHost.RunUntil(() => !flying.activeSelf, 3f));
        Assert.Equal("11", s.coins.text);
    }

    // J25: a hazard that keeps touching takes one heart per invulnerability; the last kills once, pauses time,
    // and the revive panel brings the dragon back for gems with full hearts.
    [Fact]
    public void HitsKillOnceAndGemsReviveWithFullHearts()
    {
        PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), 2);
        CollectedResourcesManager.Instance.GemsCount = 12;
        var s = LevelScene.Load();
        var deaths = 0;
        Character.OnCharacterDead += () => deaths++;
        s.TakeOff();
        var spikes = Put(s, Vector3.zero, typeof(DamageDealOnTrigger));
        spikes.transform.SetParent(s.rig.transform);
        EngineHost.Run(0.5f);
        Assert.Equal(1, s.dragon.currentHp);
        Assert.Equal(1, Shown(s));
        Assert.Equal(GameLayers.PLAYERINVINCIBLELayer, s.dragon.gameObject.layer);
        EngineHost.Run(1.1f);
        Assert.Equal(0, s.dragon.currentHp);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(s.hud.activeSelf);
        s.dragon.ChangeHp(-1);
        Assert.Equal(1, deaths);

        UnityEngine.Object.Destroy(spikes);
        Assert.True(EngineHost.RunUntil(() => s.revivePanel.activeSelf, 2f));
        Assert.True(s.adRevive.gameObject.activeSelf);
        EventSystem.Click(s.gemsRevive.gameObject);
        EngineHost.Step();
        Assert.Equal(7, CollectedResourcesManager.Instance.GemsCount);
        Assert.False(s.revivePanel.activeSelf);
        Assert.True(s.hud.activeSelf && s.reviveFx.activeSelf);
        Assert.Equal(2, s.dragon.currentHp);
        Assert.Equal(2, Shown(s));
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Run(1.6f);
        Assert.Equal(1f, Time.timeScale);
    }

    // J25 rules: the ad revives (an unready ad shows the error panel), too few gems open the gem shop,
    // closing the panel or its timer running out ends the level.
    [Theory]
    [InlineData("AdRevive", true, 1, null)]
    [InlineData("AdRevive", false, 0, "AdsErrorPanel")]
    [InlineData("GemsRevive", true, 0, "GemsBuyPanel")]
    [InlineData("Close", true, 0, "NegativeLevelEnd")]
    [InlineData(null, true, 0, "NegativeLevelEnd")]
    public void ReviveAnswers(string button, bool adReady, int hearts, string panel)
    {
        var s = LevelScene.Load();
        s.TakeOff();
        UnityEngine.Advertisements.Advertisement.Ready = adReady;
        s.dragon.ChangeHp(-1);
        Assert.True(EngineHost.RunUntil(() => s.revivePanel.activeSelf, 2f));
        if (button != null) EventSystem.Click(GameObject.Find(button));
        EngineHost.Run(button == null ? 5.5f : 0.5f);
        Assert.Equal(hearts, s.dragon.currentHp);
        if (panel != null) Assert.True(GameObject.Find(panel).activeSelf);
    }

    // J25 rule: the ad revive is offered on the first death only; the third death ends the level without a revive.
    [Fact]
    public void ThirdDeathEndsTheLevel()
    {
        CollectedResourcesManager.Instance.GemsCount = 10;
        var s = LevelScene.Load();
        s.TakeOff();
        foreach (var revive in new[] { s.adRevive, s.gemsRevive })
        {
            s.dragon.ChangeHp(-1);
            Assert.True(EngineHost.RunUntil(() => s.revivePanel.activeSelf, 2f));
            Assert.Equal(revive == s.adRevive, s.adRevive.gameObject.activeSelf);
            EventSystem.Click(revive.gameObject);
            EngineHost.Run(3.5f);
            Assert.Equal(1, s.dragon.currentHp);
        }
        s.dragon.ChangeHp(-1);
        Assert.True(EngineHost.RunUntil(() => s.negativeEnd.activeSelf, 2f));
        Assert.False(s.revivePanel.activeSelf);
    }

    // J25 rule (mend): a heavy hit takes one heart, as the HUD shows it; heals up to the last heart show every heart.
    [Fact]
    public void HeavyHitTakesOneHeartAndHealsShowEveryHeart()
    {
        PlayerPrefs.SetInt(CageType.MASTER_HEART_1.ToString(), LevelScene.HeartSlots);
        var s = LevelScene.Load();
        s.TakeOff();
        Monkey(s, Vector3.zero).monkeyDamage = 2;
        EngineHost.Run(2f);
        Assert.Equal(LevelScene.HeartSlots - 1, s.dragon.currentHp);
        Assert.Equal(LevelScene.HeartSlots - 1, Shown(s));
        Put<LifePlus>(s, Vector3.zero);
        Put<LifePlus>(s, Vector3.zero);
        EngineHost.Run(0.5f);
        Assert.Equal(LevelScene.HeartSlots, s.dragon.currentHp);
        Assert.Equal(LevelScene.HeartSlots, Shown(s));
    }

    // J30: pause stops time until resumed; restart reloads the level with the coins banked, or the map loads.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PauseThenRestartOrBackToTheMap(bool restart)
    {
        var s = LevelScene.Load();
        s.TakeOff();
        Put<CoinCollectable>(s, Vector3.zero);
        EventSystem.Click(s.pauseButton.gameObject);
        EngineHost.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(s.pausePanel.activeSelf);
        Assert.False(s.pauseButton.gameObject.activeSelf);
        EventSystem.Click(s.resume.gameObject);
        EngineHost.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(s.pausePanel.activeSelf);
        Assert.Equal("1", s.coins.text);

        EventSystem.Click(s.pauseButton.gameObject);
        EventSystem.Click((restart ? s.restart : s.toMap).gameObject);
        EngineHost.Run(0.5f);
        Assert.Equal(LevelScene.Name, ActiveScene);
        s.transition.TransitionOutFinished(); // the out animation's event
        EngineHost.Step();
        Assert.Equal(restart ? LevelScene.Name : LevelScene.Map, ActiveScene);
        Assert.True(s.dragon == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(restart ? 1 : 0, CollectedResourcesManager.Instance.CoinsCount);
    }

    // J30 rule: a pause holds a fatality's slow motion, which goes on after it and ends at normal speed.
    [Fact]
    public void PauseHoldsTheSlowMotion()
    {
        var slow = ScriptableObject.CreateInstance<FatalityPresentation>();
        slow.timeSlowingCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        TimeManager.SlowTimeScaleForFatality(slow);
        EngineHost.Step();
        Assert.Equal(0.3f, Time.timeScale, 2);
        TimeManager.PauseTimeScale();
        EngineHost.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        TimeManager.UnPauseTimeScale();
        Assert.Equal(0.3f, Time.timeScale, 2);
        EngineHost.Run(1f);
        Assert.Equal(1f, Time.timeScale);
    }
}
