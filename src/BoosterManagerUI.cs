/*
 * Runs the booster shop panel. On enable it subscribes view handlers to BoosterManager's static
 * events, counts each dragon card's buyable boosters from the saved cage statistics in
 * PlayerPrefs, and fills the coin, cost and count labels. Buy buttons play a sound and raise this
 * class's static buy events. Completion comes back through BoosterManager.BuyFinished, which
 * decrements the clicked card's allowance and refreshes coins and costs. _clickedBooster links a
 * dragon click to the later BuyFinished handler. Fire and ice purchases also attach a one-shot
 * DragonBoosterBuyFinishedListener that makes a companion appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoosterManagerUI : MonoBehaviour
{
    public Text totalCoinsText;
    public BoosterInfoUI adsBooster;
    public BoosterInfoUI heartShieldBooster;
    public BoosterInfoUI furyBooster;
    public BoosterInfoUI fireWaveBooster;
    public InfoPanelUI infoPanel;
    public GameObject tapListener;
    public BoosterDragonInfoUi fireDragonInfoUi;
    public BoosterDragonInfoUi stoneDragonInfoUi;
    public BoosterDragonInfoUi electroDragonInfoUi;
    public BoosterDragonInfoUi iceDragonInfoUi;
    public Transform fireDragonAppearPosition;

    private int _furyChargeIndex;
    private int _fireWaveChargeIndex;
    private BoosterDragonInfoUi _clickedBooster;
    private DragonBoosterBuyFinishedListener _dragonBoosterBuyFinishedListener;

    /// <summary>
    /// Per-dragon counts of boosters left to buy, rebuilt on every enable by LoadBoostersNumbers.
    /// </summary>
    private int _fireBoostNum;
    private int _stoneBoostNum;
    private int _electroBoostNum;
    private int _iceBoostNum;
    /// <summary>
    /// These flags override the saved counts after loading; fire is set to 3 by any of the three.
    /// </summary>
    public bool activateAllBoosterFromStart;
    public bool activateFireAndStoneBoosterFromStart;
    public bool activateFireBoosterFromStart;
    public bool makeBoostersFree;

    /// <summary>
    /// Static buy requests raised by the Buy* methods; they are null when nobody subscribes, hence
    /// the null checks before each call.
    /// </summary>
    public static event Action OnHeartShieldBuyCallback;

    public static event Action OnFuryBuyCallback;

    public static event Action OnFireWaveBuyCallback;

    public static event Action OnIceWaveBuyCallback;

    public static event Action OnMagnetBuyCallback;

    public static event Action OnAdsShownCallback;

    /// <summary>
    /// Every subscription here is removed in OnDisable, so handlers never pile up across enable
    /// cycles.
    /// </summary>
    private void OnEnable()
    {
        BoosterManager.OnHeartShieldIsBought += UpdateHeartView;
        BoosterManager.OnFuryIsBought += UpdateFuryView;
        BoosterManager.OnFireWaveIsBought += UpdateFireWaveView;
        BoosterManager.OnAdsWasShown += UpdateAdsView;
        BoosterManager.BuyFinished += BoosterManagerOnBuyFinished;
        LoadBoostersNumbers();
        // The free-booster component is enabled only when the flag is set and the fire card
        // actually has that component.
        if (makeBoostersFree && fireDragonInfoUi.GetComponent<BoosterDragonInfoUiForFreeBooster>())
        {
            fireDragonInfoUi.GetComponent<BoosterDragonInfoUiForFreeBooster>().enabled = true;
        }
        
        // On a first activation Start draws the view, since OnEnable runs before Start; later
        // re-enables redraw only when this flag is set.
        if (activateFireBoosterFromStart)
        {
            UpdateView();
        }
    }

    private void Start()
    {
        UpdateView();
    }

    private void OnDisable()
    {
        BoosterManager.OnHeartShieldIsBought -= UpdateHeartView;
        BoosterManager.OnFuryIsBought -= UpdateFuryView;
        BoosterManager.OnFireWaveIsBought -= UpdateFireWaveView;
        BoosterManager.OnAdsWasShown -= UpdateAdsView;
        BoosterManager.BuyFinished -= BoosterManagerOnBuyFinished;
    }

    /// <summary>
    /// Reads coins and costs from the singletons. The numberLeft labels show the counts loaded at
    /// enable; purchases decrement the card's boostersNumberToBuyLeft, not these fields.
    /// </summary>
    private void UpdateView()
    {
        totalCoinsText.text = CollectedResourcesManager.Instance.CoinsCount.ToString();
        heartShieldBooster.boosterCostText.text = BoosterManager.Instance.HeartShieldCost.ToString();
        furyBooster.boosterCostText.text = BoosterManager.Instance.FuryCost.ToString();
        fireWaveBooster.boosterCostText.text = BoosterManager.Instance.FireWaveCost.ToString();
        UpdateCosts();
        fireDragonInfoUi.numberLeft.text = _fireBoostNum.ToString();
        stoneDragonInfoUi.numberLeft.text = _stoneBoostNum.ToString();
        electroDragonInfoUi.numberLeft.text = _electroBoostNum.ToString();
        iceDragonInfoUi.numberLeft.text = _iceBoostNum.ToString();
    }

    /// <summary>
    /// Clears the counts and then tallies saved cages per dragon, so counts never carry over from
    /// an earlier enable.
    /// </summary>
    private void LoadBoostersNumbers()
    {
        _fireBoostNum = 0;
        _stoneBoostNum = 0;
        _electroBoostNum = 0;
        _iceBoostNum = 0;
        // A missing or empty key leaves every count at zero before the flags apply.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("DragonCageStatistics")))
        {
            Dictionary<string, List<DragonCageInfo>> dragonCageStatistics =
                Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(
                    PlayerPrefs.GetString("DragonCageStatistics"));
            foreach (KeyValuePair<string, List<DragonCageInfo>> pair in dragonCageStatistics)
            {
                List<DragonCageInfo> infoList = pair.Value;
                for (int j = 0; j < infoList.Count; j++)
                {
                    // A cage counts only when both isSaved and isOpened equal 1. For example, two
                    // saved and opened WARRIOR_FIREBALL cages plus one unopened WARRIOR_STONE give
                    // fire 2 and stone 0.
                    if (infoList[j].isSaved == 1 && infoList[j].isOpened == 1)
                    {
                        switch (infoList[j].cageType)
                        {
                            // The master electro cages add to no count, and unlisted cage types
                            // fall through the switch unchanged.
                            case CageType.MASTER_ELECTRO_DURATION:
                                break;
                            case CageType.MASTER_ELECTRO_POWER:
                                break;
                            case CageType.WARRIOR_ELECTRO:
                                ++_electroBoostNum;
                                break;
                            case CageType.WARRIOR_FIREBALL:
                                ++_fireBoostNum;
                                break;
                            case CageType.WARRIOR_ICE:
                                ++_iceBoostNum;
                                break;
                            case CageType.WARRIOR_STONE:
                                ++_stoneBoostNum;
                                break;
                        }
                    }
                }
            }
        }

        // Example: with this flag and one saved electro cage, the result is fire 3, stone 3,
        // electro 1, and ice from the save.
        if (activateFireAndStoneBoosterFromStart)
        {
            _fireBoostNum = 3;
            _stoneBoostNum = 3;
        }

        if (activateAllBoosterFromStart)
        {
            _fireBoostNum = 3;
            _stoneBoostNum = 3;
            _electroBoostNum = 3;
            _iceBoostNum = 3;
        }
        
        if (activateFireBoosterFromStart)
        {
            _fireBoostNum = 3;
        }

        // Each card receives its allowance here, and BoosterManagerOnBuyFinished counts it down
        // later.
        fireDragonInfoUi.InitBoostersNumberToBuyLeftNumber(_fireBoostNum);
        stoneDragonInfoUi.InitBoostersNumberToBuyLeftNumber(_stoneBoostNum);
        electroDragonInfoUi.InitBoostersNumberToBuyLeftNumber(_electroBoostNum);
        iceDragonInfoUi.InitBoostersNumberToBuyLeftNumber(_iceBoostNum);
    }

    public void BuyHeartShield()
    {
        LevelCanvasSounds.Instance.PlayBuyButtonSound();
        if (OnHeartShieldBuyCallback != null)
        {
            OnHeartShieldBuyCallback();
        }
    }

    public void BuyFury()
    {
        LevelCanvasSounds.Instance.PlayBuyButtonSound();
        if (OnFuryBuyCallback != null)
        {
            OnFuryBuyCallback();
        }
    }

    public void BuyFireWave()
    {
        LevelCanvasSounds.Instance.PlayBuyButtonSound();
        if (OnFireWaveBuyCallback != null)
        {
            OnFireWaveBuyCallback();
        }
    }

    public void BuyIceWave()
    {
        LevelCanvasSounds.Instance.PlayBuyButtonSound();
        if (OnIceWaveBuyCallback != null)
        {
            OnIceWaveBuyCallback();
        }
    }

    public void BuyMagnet()
    {
        LevelCanvasSounds.Instance.PlayBuyButtonSound();
        if (OnMagnetBuyCallback != null)
        {
            OnMagnetBuyCallback();
        }
    }

    public void ShowAdvertisment()
    {
        LevelCanvasSounds.Instance.PlayButtonSound();
        if (OnAdsShownCallback != null)
        {
            OnAdsShownCallback();
        }
    }

    private void UpdateHeartView()
    {
        heartShieldBooster.boosterBuyButton.interactable = false;
        heartShieldBooster.boughtStatsImage.gameObject.SetActive(true);
    }

    private void UpdateFuryView()
    {
        UpdateChargableBoosters(furyBooster, BoosterManager.Instance.FuryCost);
    }

    private void UpdateFireWaveView()
    {
        UpdateChargableBoosters(fireWaveBooster, BoosterManager.Instance.FireWaveCost);
    }

    private void UpdateAdsView()
    {
        adsBooster.boosterBuyButton.interactable = false;
        adsBooster.boughtStatsImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lights the charge image at the current Charges index and then increments it. With Charges 0,
    /// image 0 turns on and Charges becomes 1, so chargesImage needs an entry for each index
    /// reached.
    /// </summary>
    private void UpdateChargableBoosters(BoosterInfoUI booster, int boosterCost)
    {
        booster.chargesImage[booster.Charges].gameObject.SetActive(true);
        booster.boughtStatsImage.gameObject.SetActive(true);
        booster.boosterCostText.text = boosterCost.ToString();
        booster.Charges++;
        totalCoinsText.text = CollectedResourcesManager.Instance.CoinsCount.ToString();
    }

    public void ShowInfo(BoosterInfoUI booster)
    {
        LevelCanvasSounds.Instance.PlayQuestionButtonSound();
        // The description is passed as a localisation key, not as the displayed text.
        infoPanel.missionInfo.GetComponent<UiTextFieldLocalize>().Key = booster.boosterDescription;
        infoPanel.gameObject.SetActive(true);
    }

    public void HideInfo()
    {
        LevelCanvasSounds.Instance.PlayCloseButtonSound();
        // Closes the panel only by playing "modal_out"; nothing here deactivates it.
        infoPanel.GetComponent<Animator>().Play("modal_out");
    }

    public void OnTapZoneTaped()
    {
        tapListener.SetActive(false);
    }

    /// <summary>
    /// Card prices map to BoosterManager costs as fire to FireWave, stone to HeartShield, electro
    /// to Magnet and ice to IceWave, the same pairing SendCallBack uses to buy.
    /// </summary>
    public void UpdateCosts()
    {
        fireDragonInfoUi.boosterPrice.text = BoosterManager.Instance.FireWaveCost.ToString();
        stoneDragonInfoUi.boosterPrice.text = BoosterManager.Instance.HeartShieldCost.ToString();
        electroDragonInfoUi.boosterPrice.text = BoosterManager.Instance.MagnetCost.ToString();
        iceDragonInfoUi.boosterPrice.text = BoosterManager.Instance.IceWaveCost.ToString();
    }

    /// <summary>
    /// _clickedBooster is stored even when the allowance is zero, but then nothing is bought.
    /// Hooking up before SendCallBack means a BuyFinished raised during the buy callback already
    /// reaches the listener.
    /// </summary>
    public void BuyButtonDragonClick(BoosterDragonInfoUi dragon)
    {
        _clickedBooster = dragon;
        if (dragon.boostersNumberToBuyLeft > 0)
        {
            HookUpOnBuyFinishedEventForAppearNewCompanion(dragon);
            SendCallBack(dragon);
        }
    }

    /// <summary>
    /// BuyFinished handler; it relies on _clickedBooster having been set by the preceding dragon
    /// click. With 1 left, the count drops to 0 and the card's button is disabled.
    /// </summary>
    private void BoosterManagerOnBuyFinished()
    {
        CheckMutualExclusion();
        _clickedBooster.SetAnimationTrigger();
        _clickedBooster.boostersNumberToBuyLeft--;
        totalCoinsText.text = CollectedResourcesManager.Instance.CoinsCount.ToString();
        if (_clickedBooster.boostersNumberToBuyLeft == 0)
        {
            _clickedBooster.clickableButton.interactable = false;
        }

        UpdateCosts();
    }

    public void WaitAndAppearNewCompanion()
    {
        // Invoke looks up the method by its name string, so renaming AppearNewCompanion silently
        // stops the 1.04 s delayed call.
        Invoke("AppearNewCompanion", 1.04f);
    }

    private void AppearNewCompanion()
    {
        // Fire and ice purchases both spawn at fireDragonAppearPosition.
        Companions.ActivateNewDragon(fireDragonAppearPosition.position);
    }

    /// <summary>
    /// Removes any earlier listener first, so this class keeps at most one subscribed; a new one is
    /// made only for the fire or ice card.
    /// </summary>
    private void HookUpOnBuyFinishedEventForAppearNewCompanion(BoosterDragonInfoUi clickedBooster)
    {
        if (_dragonBoosterBuyFinishedListener != null)
        {
            BoosterManager.BuyFinished -= _dragonBoosterBuyFinishedListener.OnBoosterBuyFinished;
        }

        if (clickedBooster == fireDragonInfoUi || clickedBooster == iceDragonInfoUi)
        {
            _dragonBoosterBuyFinishedListener = new DragonBoosterBuyFinishedListener(this);
            BoosterManager.BuyFinished += _dragonBoosterBuyFinishedListener.OnBoosterBuyFinished;
        }
    }

    /// <summary>
    /// Matches by reference against the four card fields to choose which buy event to raise.
    /// </summary>
    private void SendCallBack(BoosterDragonInfoUi dragon)
    {
        if (dragon == fireDragonInfoUi)
        {
            BuyFireWave();
        }

        if (dragon == stoneDragonInfoUi)
        {
            BuyHeartShield();
        }

        if (dragon == iceDragonInfoUi)
        {
            BuyIceWave();
        }

        if (dragon == electroDragonInfoUi)
        {
            BuyMagnet();
        }
    }

    /// <summary>
    /// Buying fire hides the ice card and buying ice hides the fire card, so only one of the two
    /// can be bought per panel.
    /// </summary>
    private void CheckMutualExclusion()
    {
        if (_clickedBooster == fireDragonInfoUi)
        {
            iceDragonInfoUi.gameObject.SetActive(false);
        }

        if (_clickedBooster == iceDragonInfoUi)
        {
            fireDragonInfoUi.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// A one-shot BuyFinished handler: it unsubscribes itself on the first call and then asks the UI to
/// make a companion appear.
/// </summary>
public class DragonBoosterBuyFinishedListener
{
    private BoosterManagerUI _boosterManager;

    public DragonBoosterBuyFinishedListener(BoosterManagerUI boostManager)
    {
        _boosterManager = boostManager;
    }

    public void OnBoosterBuyFinished()
    {
        BoosterManager.BuyFinished -= OnBoosterBuyFinished;
        // Unity's bool conversion is false for a destroyed object, so a panel destroyed before the
        // purchase finishes is skipped.
        if (_boosterManager)
        {
            _boosterManager.WaitAndAppearNewCompanion();
        }
    }
}
