/*
 * Shows the coin and gem purchase panels and the ad-error panel. It keeps one pending callback per
 * panel and the analytics prefix from the latest Show call. Buying coins spends gems, and when
 * gems fall short it opens the gem panel with BuyCoins as that panel's callback, so a completed
 * gem purchase can retry the coin purchase. Panels close by playing their "modal_out" animation.
 */
using UnityEngine;
using System;

public class InAppInfo : ScriptableObject
{
	public int howMuchGems = 1000;
	public float gemsCost = 0.99f;
}
public class InAppManager : MonoBehaviour {

	private static InAppManager _instance;
	public InAppInfo inAppInfo;
	public BuyPanelUI coinsBuyPanel;
	public BuyPanelUI gemsBuyPanel;
	public AdsErrorPanelUi adsErrorPanel;
	public static event Action OnCoinsTransactionSucceeded;
	private int _gemsPriceCount;
	private int _coinsValue;
	Action _buyCoinsCallBack;
	Action _buyGemsCallBack;
	Action _errorCallBack;
	private string _prefix = string.Empty;
	
	public static InAppManager Instance
	{
		get
		{
			return _instance;
		}
	}
	// Use this for initialization
	void Awake () {
		// A second instance destroys its own game object, so Instance keeps pointing at the first
		// one.
		if (_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
		}
	}

	void SendAnalytics(string prefix, string message)
	{
		// An empty prefix means the caller asked for no analytics, so nothing is logged.
		if (prefix == string.Empty)
		{
			return;
		}
		Amplitude.Instance.logEvent(prefix + message);
	}

	public void ShowCoinsPanel(int value , Action callBack = null, string prefixForAnalytics = "")
	{
		if (LevelSelectorSounds.Instance)
		{
			LevelSelectorSounds.Instance.PlayModalSound();
		}
		// Offers only the gap between the requested amount and the coins held, priced at one gem
		// plus one per full 500 coins. For example, needing 1200 with 300 held gives 900 coins for
		// 1 + 900/500 = 2 gems.
		_coinsValue = value- CollectedResourcesManager.Instance.CoinsCount;
		_gemsPriceCount = 1 + _coinsValue / 500;
		_buyCoinsCallBack = callBack;
		coinsBuyPanel.gameObject.SetActive(true);
		coinsBuyPanel.howMuchAdd.text = _coinsValue.ToString();
		coinsBuyPanel.price.text = _gemsPriceCount.ToString();
		_prefix = prefixForAnalytics;
		SendAnalytics(prefixForAnalytics, "addcoins");
	}
	public void ShowGemsPanel(Action callBack = null, string prefixForAnalytics = "")
	{
		if (LevelSelectorSounds.Instance)
		{
			LevelSelectorSounds.Instance.PlayModalSound();
		}
		gemsBuyPanel.gameObject.SetActive(true);
		gemsBuyPanel.howMuchAdd.text = inAppInfo.howMuchGems.ToString();
		gemsBuyPanel.price.text = string.Format("${0}", inAppInfo.gemsCost.ToString()) ;
		_buyGemsCallBack = callBack;
		_prefix = prefixForAnalytics;
		SendAnalytics(prefixForAnalytics, "addmoney");
	}

	public void BuyCoins()
	{

		if (CollectedResourcesManager.Instance.GemsCount - _gemsPriceCount >= 0)
		{
			CollectedResourcesManager.Instance.GemsCount -= _gemsPriceCount;
			CollectedResourcesManager.Instance.CoinsCount += _coinsValue;
			if (_buyCoinsCallBack != null)
			{
				_buyCoinsCallBack();
				_buyCoinsCallBack = null;
			}

			HidePanel(coinsBuyPanel);
            if (OnCoinsTransactionSucceeded != null)
                OnCoinsTransactionSucceeded();
			if (LevelSelectorSounds.Instance)
			{
				LevelSelectorSounds.Instance.PlayBuyButtonSound();
			}
			SendAnalytics(_prefix, "cryst");
		}
		else
		{
			// This call passes no prefix, so it sets _prefix to an empty string and later events
			// from this flow are not logged.
			ShowGemsPanel(BuyCoins);
		}

	}

	public void BuyGems()
	{
		SendAnalytics(_prefix, "givemoney");
		// OnGemsBuyComplete and the gem panel's callback are handed to PurchaseManager together as
		// the actions for the chest purchase.
		PurchaseManager.BuyCrystalChestFromInstance(new Action[]{OnGemsBuyComplete, _buyGemsCallBack}, null);

	}

	void OnGemsBuyComplete()
	{
		if (LevelSelectorSounds.Instance)
		{
			LevelSelectorSounds.Instance.PlayBuyButtonSound();
		}
		HidePanel(gemsBuyPanel);
		SendAnalytics(_prefix, "money");
	}

	public void HidePanel(BuyPanelUI panel)
	{
		if (LevelSelectorSounds.Instance)
		{
			LevelSelectorSounds.Instance.PlayModalCloseSound();
		}
		// Closing drops only the coin panel's callback; the gem callback stays until the next
		// ShowGemsPanel.
		if (panel == coinsBuyPanel)
		{
			_buyCoinsCallBack = null;
		}

		Animator ani = panel.GetComponent<Animator>();
		ani.Play("modal_out");
	}


	public void ShowAdsErrorPanel(Action callBack)
	{
		if (LevelSelectorSounds.Instance)
		{
			LevelSelectorSounds.Instance.PlayModalSound();
		}
		_errorCallBack = callBack;
		adsErrorPanel.gameObject.SetActive(true);
		Amplitude.Instance.logEvent("addooops");
	}

	public void HideErrorPanel()
	{
		if (LevelSelectorSounds.Instance)
		{
			LevelSelectorSounds.Instance.PlayModalCloseSound();
		}
		Animator ani = adsErrorPanel.GetComponent<Animator>();
		ani.Play("modal_out");

		// The callback is not cleared, so each close runs the last one given to ShowAdsErrorPanel.
		if (_errorCallBack != null)
		{
			_errorCallBack();
		}
	}
}
