/*
 * Holds the constant event names and prefixes sent to analytics. It maps cage types to the short
 * names used in analytics events. It also turns a scene into the name used in events, which
 * GetSceneName wraps in parentheses unless asked not to. The death counter, the level-start
 * tracker and the level-finish tracker all build their Amplitude event names from this scene name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
///     Const с названиями и ключами, которые мы отправляем на сервер для аналитики
/// </summary>
public class AnalyticsKeysAndNames : MonoBehaviour
{
    #region Кнопки в магазине

    /// <summary>
    /// These are event names for the coin and gem purchase steps: the modal opening, a purchase
    /// attempt and a completed transaction.
    /// </summary>
    public const string BuyCoinsForGemsModalAppear = "addcoins";
    public const string BuyCoinsForGemsTransactionDone = "cryst";
    public const string BuyGemsForRealMoneyModalAppear = "addmoney";
    public const string BuyGemsForRealMoneyTransactionAttempt = "givemoney";
    public const string BuyGemsForRealMoneyTransactionDone = "money";

    #endregion

    #region Префиксы для заданий, которые мы отправляем.

    /// <summary>
    /// These prefixes are joined to other text to form event names. PrefixForReviveBuy and
    /// PrefixForReviveInLevel share the value "Revive", so the prefix alone cannot tell those two
    /// events apart.
    /// </summary>
    public const string PrefixForTimerInMountainSkip = "Skip";
    public const string PrefixForTimerInMountainSkipForAds = "Adskip";
    public const string PrefixForGivingArrowInMinigameForAds = "Adarrow";
    public const string PrefixForReviveForAds = "Adrevive";
    public const string PrefixForGivingDailyRewardForAds = "Addaily";
    public const string AdsErrorWindowAppear = "addooops";
    public const string PrefixForReviveBuy = "Revive";
    public const string PrefixForDeathInLevel = "Death";
    public const string PrefixForReviveInLevel = "Revive";
    public const string PrefixForBoosterHeartShieldBuy = "Bshield";
    public const string PrefixForBoosterRingOfFireBuy = "Bfire";
    public const string PrefixForBoosterCircleOfIceBuy = "Bice";
    public const string PrefixForBoosterMagnetBuy = "Bmagnet";
    public const string PrefixForLevelRestart = "Restart";
    public const string PrefixForShowRateUsModal = "showRate";
    public const string PrefixForShowDailyRewardModal = "ShowDaily";
    public const string PrefixForGetDailyCrystalModal = "GetDaily";
    public const string PrefixForMinigameWheelCoinsHit = "wheelcoins";
    public const string PrefixForMinigameWheelDragonHit = "wheeldragon";
    public const string PrefixForMinigameWheelGemsHit = "wheelcryst";
    public const string PrefixForMinigameWheelEmptyHit = "wheellooser";
    /// <summary>
    /// The death counter builds its event as "(count)" + this prefix + the scene name + either the
    /// finish or the quit postfix below.
    /// </summary>
    public const string PrefixForDeathsInLevelCounter = "death";
    public const string PostfixForDeathsInLevelCounterLevelFinish = "finish";
    public const string PostfixForDeathsInLevelCounterQuit = "quit";
    public const string MapMinigameEntered = "minigamemap";
    public const string MapMinigameAdsShowButton = "adminigame";
    public const string MapChestPortalMenuEnter = "chooseportals";
    public const string PortalMenuPortalStarted = "playportals";

    #endregion

    public const string SurviveLevelKeyCollected = "keyCollected";


    /// <summary>
    /// Each cage type maps to one unique analytics name; any type missing from this table gets an
    /// empty name.
    /// </summary>
    private static readonly Dictionary<CageType, string> _typeToNameForAnalytics =
        new Dictionary<CageType, string>
        {
            {CageType.MASTER_ELECTRO_DURATION, "electroElder1"},
            {CageType.MASTER_ELECTRO_POWER, "electroElder2"},
            {CageType.WARRIOR_ELECTRO, "electroWar"},
            {CageType.MASTER_HEART_1, "heartElder1"},
            {CageType.MASTER_HEART_2, "heartElder2"},
            {CageType.MASTER_ICE_DURATION, "iceElder1"},
            {CageType.MASTER_ICE_ADDITIONAL_DIRECTION, "iceElder2"},
            {CageType.WARRIOR_ICE, "iceWar"},
            {CageType.MASTER_STONE_DURATION, "stoneElder1"},
            {CageType.MASTER_STONE_ADDITIONAL_CIRCLE, "stoneElder2"},
            {CageType.WARRIOR_STONE, "stoneWar"},
            {CageType.MASTER_FIREBALL_DURATION, "fireElder1"},
            {CageType.MASTER_FIREBALL_QUICKFIRE, "fireElder2"},
            {CageType.WARRIOR_FIREBALL, "fireWar"}
        };

    /// <summary>
    /// This returns the mapped name, or string.Empty for an unmapped type, so it never throws on an
    /// unknown key.
    /// </summary>
    public static string GetNameForAnalytics(CageType type)
    {
        var name = string.Empty;
        if (_typeToNameForAnalytics.Keys.Contains(type))
        {
            name = _typeToNameForAnalytics[type];
        }

        return name;
    }


    /// <summary>
    ///     Получить нормальное имя для сцены
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="isWithBrackets">Нужны ли скобочки по бокам, по умолчанию да.</param>
    /// <returns></returns>
    public static string GetSceneName(Scene scene, bool isWithBrackets = true)
    {
        var normalSceneName = scene.name;

        // Only this exact scene name is shortened; every other scene keeps its own name. For
        // example, FirstTutorialLevel becomes "tutor", or "(tutor)" with brackets.
        if (normalSceneName == "FirstTutorialLevel")
        {
            normalSceneName = "tutor";
        }

        // The brackets are on by default, so callers that pass only a scene, such as "Start" +
        // name, get names like "Start(tutor)".
        if (isWithBrackets)
        {
            normalSceneName = "(" + normalSceneName + ")";
        }


        return normalSceneName;
    }
}
