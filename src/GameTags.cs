/// <summary>
/// Collects string constants in two static classes: GameTags holds tag-style names, among them
/// Unity's built-in MainCamera and Player tags, and PlayerPrefsKeys holds names for stored values.
/// Each is a const, so its text is copied into every place that uses it, and callers and any stored
/// data depend on that text, not on the field name.
/// </summary>
public static class GameTags
{
	/// <summary>
	/// MainCamera and Player also exist as Unity's default tags. Any other value in this class must
	/// be added to the project's tag list before it is assigned to GameObject.tag or passed to
	/// CompareTag, or Unity reports an error.
	/// </summary>
	public const string MainCamera = "MainCamera";
	public const string TRAP = "Trap";
	public const string BULLET = "Bullet";
	public const string PLAYER = "Player";
	public const string LEVELGOAL = "LevelGoal";
	public const string COINS = "Coins";
	public const string STATIC_TRAP = "StaticTrap";
	public const string TRIGGERING_OBJECTS = "TriggeringObjects";
	public const string BossGrenade = "BossGrenade";
	public const string Shield = "Shield";
	public const string MonkeyBoss = "MonkeyBoss";
	public const string Electro = "Electro";
	public const string Enemy = "Enemy";
	public const string IngameCanvas = "IngameCanvas";
	public const string EnemyBullet = "EnemyBullet";
	public const string WithoutShockWaveForBullet = "WithoutShockWaveForBullet";
	public const string MiniGameArrow = "MiniGameArrow";
    /// <summary>
    /// The value differs from the field name, so anything that spells this tag out as text must use
    /// Life, not LifeCollectable.
    /// </summary>
    public const string LifeCollectable = "Life";
    public const string AbilityPickup = "AbilityPickup";
    public const string WallForBullets = "WallForBullets";
    public const string WallForBoxDestroy = "WallForBoxDestroy";
}

/// <summary>
/// If these names are used as Unity PlayerPrefs keys, values are stored and read back under the
/// exact string. Changing a string here makes data saved under the old text unreachable, while
/// renaming only the field changes nothing stored.
/// </summary>
public static class PlayerPrefsKeys
{
	public const string CharacterJoysticSensitivity = "CharacterJoysticSensitivity";
	public const string CharacterControlsParametersSaved = "CharacterControlsParametersSaved";
	public const string IsMonkeyKillingCompleted = "IsMonkeyKillingCompleted";
	public const string IsResqueDragonsCompleted = "IsResqueDragonsCompleted";
	public const string IsUndamagedCompleted = "IsUndamagedCompleted";
	public const string GameStartedNotFirstTime = "GameStartedNotFirstTime";
	public const string TotalCoinsCount = "TotalCoinsCount";
	public const string TotalGemsCount = "TotalGemsCount";
	
	/// <summary>
	/// Unlike every other value here, this one ends with a colon that its field name lacks. The
	/// colon is part of the key text, so it must stay.
	/// </summary>
	public const string MedalsCount = "MedalsCount:";
    public const string HeartShieldUnlocked = "HeartShieldUnlocked";
    public const string FuryUnlocked = "FuryUnlocked";
    public const string FireWaveUnlocked = "FireWaveUnlocked";
    public const string DragonCageStatistics = "DragonCageStatistics";
	public const string CoinsToAddCount = "CoinsToAddCount";
	public const string GemsToAddCount = "GemsToAddCount";
	public const string MedalsToAdd = "MedalsToAdd";
    public const string CagesToAdd = "CagesToAdd";

    /// <summary>
    /// Each tutorial name below is its own key. Removing a constant from this class does not erase
    /// anything already stored under that text.
    /// </summary>
    public const string FirstLevelLoaded = "FirstLevelLoaded";
    public const string FirstLevelCagesMissionDone = "FirstLevelCagesMissionDone";
    public const string LevelSelectorTutorial = "LevelSelectorTutorial";
    public const string DangerTutorialShown = "DangerTutorialShown";
    public const string FireBallTutorialShown = "FireBallTutorialShown";
    public const string BoosterBuyTutorialShown = "BoosterBuyTutorialShown";
    public const string GatesTutorialFingerShown = "GatesTutorialFingerShown";
    public const string TutorLevelComplete = "TutorLevelComplete";
    public const string TutorFeatureLevelCoinsOnStart = "TutorFeatureLevelCoinsOnStart";
    public const string TutorFeatureLevelGemsOnStart = "TutorFeatureLevelGemsOnStart";
    public const string TutorFeatureLevelComplete = "TutorFeatureLevelComplete";
    public const string TutorLevelSelectorBeforeFirstLevelComplete = "TutorLevelSelectorBeforeFirstLevelComplete";
    public const string TutorLevelSelectorBeforeSecondLevelComplete = "TutorLevelSelectorBeforeSecondLevelComplete";
    public const string TutorLevelSelectorBeforeThirdLevelComplete = "TutorLevelSelectorBeforeThirdLevelComplete";
    public const string TutorLevelSelectorInMountainComplete = "TutorLevelSelectorInMountainComplete";
    public const string TutorLevelSelectorComplete = "TutorLevelSelectorComplete";
    public const string TutorFullMountainDraggingComplete = "TutorFullMountainDraggingComplete";
    public const string TutorFullMountainSavePrincesseComplete = "TutorFullMountainSavePrincesseComplete";
    public const string TutorForGatesInMapComplete = "TutorForGatesInMapComplete";

    public const string FreeArrowsWastedList = "FreeArrowsWastedList";
    public const string MiniGameUsedCagesLastIndex = "MiniGameUsedCagesLastIndex";

    public const string RateUsComplete = "RateUsComplete";
    public const string RemindToRateLater = "RemindToRateLater";
    public const string RemindToRateDone = "RemindToRateDone";

    public const string LastDaylyRewardDate = "LastDaylyRewardDate";

    public const string AppsFlyerFullTutorialCompleteEventSent = "AppsFlyerFullTutorialCompleteEventSent";

    /// <summary>
    /// The TimerCountDown, Portal and Crystal start-time names are three different strings, so none
    /// of them can collide with another.
    /// </summary>
    public const string TimerCountDownStartedTime = "TimerCountDownStartedTime";
    public const string AdsShownTimes = "AdsShownTimes";
    public const string FreePortalEnterWaisted = "FreePortalEnterWaisted";

    public const string KeysCollectedInLevel = "KeysCollectedInLevel";
    public const string PortalTimerStartedTime = "PortalTimerStartedTime";
    public const string PortalIsDone = "PortalIsDone";

    public const string PortalCloseAnimationIsShown = "PortalCloseAnimationIsShown";

    public const string CrystalTimerStartedTime = "CrystalTimerStartedTime";

    public const string PortalAllKeysGatheredIsShown = "PortalAllKeysGatheredIsShown";
    public const string ChestFallAnimationIsShown = "ChestFallAnimationIsShown";
    public const string KeysToAddCount = "KeysToAddCount";
    public const string AllKeysCollected = "AllKeysCollected";
}
