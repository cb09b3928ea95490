/*
 * The boosters bought before a level: their prices, the charges of the scene and the unlock flags
 * kept in PlayerPrefs. It hears BoosterManagerUI's buy requests. With enough coins it takes the
 * price from the wallet, adds one charge, raises the booster's bought event and then BuyFinished;
 * with too few it opens the coin panel, whose purchase retries the same buy. The ad request goes
 * through AdsController. Charges last as long as the scene's manager: a level starts with the
 * fire-wave charges that the map left in LevelSettings. Found in the scene, or made on first use.
 */
using System;
using UnityEngine;

public class BoosterManager : MonoBehaviour
{
    private static BoosterManager _instance;

    [SerializeField]
    private int fireWaveCost = 300;
    [SerializeField]
    private int heartShieldCost = 300;
    [SerializeField]
    private int furyCost = 300;
    [SerializeField]
    private int magnetCost = 300;
    [SerializeField]
    private int iceWaveCost = 300;

    public static event Action OnHeartShieldIsBought;
    public static event Action OnFuryIsBought;
    public static event Action OnFireWaveIsBought;
    public static event Action OnAdsWasShown;
    public static event Action BuyFinished;

    public static BoosterManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BoosterManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("BoosterManager").AddComponent<BoosterManager>();
                }
            }
            return _instance;
        }
    }

    public int FireWaveCost
    {
        get { return fireWaveCost; }
    }

    public int HeartShieldCost
    {
        get { return heartShieldCost; }
    }

    public int FuryCost
    {
        get { return furyCost; }
    }

    public int MagnetCost
    {
        get { return magnetCost; }
    }

    public int IceWaveCost
    {
        get { return iceWaveCost; }
    }

    public int FireWaveCharges { get; set; }

    public int FuryCharges { get; set; }

    public int IceWaveCharges { get; set; }

    public int MagnetCharges { get; private set; }

    public int HeartShieldsCharges { get; private set; }

    public bool IsFuryUnlocked
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKeys.FuryUnlocked) == 1; }
    }

    public bool IsFireWaveUnlocked
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKeys.FireWaveUnlocked) == 1; }
    }

    /// <summary>
    /// The ring of ice is the ring of fire's twin (the panel sells one or the other), so it opens
    /// with the fire-wave unlock.
    /// </summary>
    public bool IsIceWaveUnlocked
    {
        get { return IsFireWaveUnlocked; }
    }

    private void Awake()
    {
        FireWaveCharges = LevelSettings.Instance.fireWaveCharges;
        LevelSettings.Instance.fireWaveCharges = 0;
    }

    private void OnEnable()
    {
        BoosterManagerUI.OnHeartShieldBuyCallback += BuyHeartShield;
        BoosterManagerUI.OnFuryBuyCallback += BuyFury;
        BoosterManagerUI.OnFireWaveBuyCallback += BuyFireWave;
        BoosterManagerUI.OnIceWaveBuyCallback += BuyIceWave;
        BoosterManagerUI.OnMagnetBuyCallback += BuyMagnet;
        BoosterManagerUI.OnAdsShownCallback += ShowAds;
    }

    private void OnDisable()
    {
        BoosterManagerUI.OnHeartShieldBuyCallback -= BuyHeartShield;
        BoosterManagerUI.OnFuryBuyCallback -= BuyFury;
        BoosterManagerUI.OnFireWaveBuyCallback -= BuyFireWave;
        BoosterManagerUI.OnIceWaveBuyCallback -= BuyIceWave;
        BoosterManagerUI.OnMagnetBuyCallback -= BuyMagnet;
        BoosterManagerUI.OnAdsShownCallback -= ShowAds;
    }

    private void BuyHeartShield()
    {
        if (Buy(HeartShieldCost, BuyHeartShield, AnalyticsKeysAndNames.PrefixForBoosterHeartShieldBuy))
        {
            HeartShieldsCharges++;
            if (OnHeartShieldIsBought != null)
            {
                OnHeartShieldIsBought();
            }
            SendBuyFinished();
        }
    }

    private void BuyFury()
    {
        if (Buy(FuryCost, BuyFury, string.Empty))
        {
            FuryCharges++;
            if (OnFuryIsBought != null)
            {
                OnFuryIsBought();
            }
            SendBuyFinished();
        }
    }

    private void BuyFireWave()
    {
        if (Buy(FireWaveCost, BuyFireWave, AnalyticsKeysAndNames.PrefixForBoosterRingOfFireBuy))
        {
            FireWaveCharges++;
            if (OnFireWaveIsBought != null)
            {
                OnFireWaveIsBought();
            }
            SendBuyFinished();
        }
    }

    private void BuyIceWave()
    {
        if (Buy(IceWaveCost, BuyIceWave, AnalyticsKeysAndNames.PrefixForBoosterCircleOfIceBuy))
        {
            IceWaveCharges++;
            SendBuyFinished();
        }
    }

    private void BuyMagnet()
    {
        if (Buy(MagnetCost, BuyMagnet, AnalyticsKeysAndNames.PrefixForBoosterMagnetBuy))
        {
            MagnetCharges++;
            SendBuyFinished();
        }
    }

    /// <summary>
    /// Takes the price from the wallet and returns true, or opens the coin panel with retry as the
    /// call to make once the coins are bought, and returns false.
    /// </summary>
    private bool Buy(int cost, Action retry, string prefixForAnalytics)
    {
        if (CollectedResourcesManager.Instance.CoinsCount - cost >= 0)
        {
            CollectedResourcesManager.Instance.CoinsCount -= cost;
            if (prefixForAnalytics != string.Empty)
            {
                Amplitude.Instance.logEvent(prefixForAnalytics);
            }
            return true;
        }

        InAppManager.Instance.ShowCoinsPanel(cost, retry, prefixForAnalytics);
        return false;
    }

    private void SendBuyFinished()
    {
        if (BuyFinished != null)
        {
            BuyFinished();
        }
    }

    private void ShowAds()
    {
        AdsController.Instance.ShowAds(OnAdsShown, OnAdsError);
    }

    private void OnAdsShown()
    {
        if (OnAdsWasShown != null)
        {
            OnAdsWasShown();
        }
    }

    private void OnAdsError()
    {
        InAppManager.Instance.ShowAdsErrorPanel(null);
    }
}
