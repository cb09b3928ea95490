/*
 * Drives the gem-paid restart of a portal's countdown. Init copies the crystal settings' prices
 * into the labels and caches them. ShowCrystalPanel shows either the running countdown or the buy
 * panel. StartTimerForCrystals spends gems to restart the shared PortalTimer. Entering the level
 * goes through the portal's StartLevelWithPrice, whose callback hides the timer panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortalCrystalPanel : MonoBehaviour
{
    public PortalTimer timer;
    public GameObject timerPanel;
    public GameObject crystalPanel;
    public Text[] startLevelPriceText;
    public Text[] crystalPriceText;

    private int _priceCrystals;
    private int _priceCoins;

    public void Init(PortalTimerSettingsWithCrystal settings)
    {
        for (int i = 0; i < startLevelPriceText.Length; i++)
        {
            startLevelPriceText[i].text = settings.startLevelPrice.ToString();
        }
        for (int i = 0; i < crystalPriceText.Length; i++)
        {
            crystalPriceText[i].text = settings.crystalCostTostartTimer.ToString();
        }
        timer.ShowTimer(false);
        _priceCrystals = settings.crystalCostTostartTimer;
        _priceCoins = settings.startLevelPrice;
    }

    private void ShowHidePanels(bool isShowTimer)
    {
        timerPanel.SetActive(isShowTimer);
        if (isShowTimer)
        {
            timer.ShowTimer(true);
        }

        crystalPanel.SetActive(!isShowTimer);
    }

    public void ShowCrystalPanel()
    {
        ShowHidePanels(timer.isTimerCountDownNeeded);
    }

    private bool CanBuy(int cost)
    {
        // The purchase is allowed when the gems left after paying stay at zero or above, so 20
        // gems against a cost of 20 returns true.
        return CollectedResourcesManager.Instance.GemsCount - cost >= 0;
    }

    public void StartTimerForCrystals()
    {
        if (CanBuy(_priceCrystals) == false)
        {
            // When gems are short, the gems panel is opened with this same method as its callback,
            // and no gems are taken.
            InAppManager.Instance.ShowGemsPanel(StartTimerForCrystals, string.Empty);
            return;
        }

        CollectedResourcesManager.Instance.GemsCount -= _priceCrystals;
        timer.ResetTimer(System.DateTime.UtcNow);
        ShowHidePanels(true);
    }

    public void TryToStartLevel()
    {
        timer.portal.StartLevelWithPrice(_priceCoins, LevelStarted);
    }

    private void LevelStarted()
    {
        timerPanel.SetActive(false);
        timer.ShowTimer(false);
    }
}
