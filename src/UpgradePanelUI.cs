/*
 * Drives the modal where the player buys levels for the two abilities of one dragon on a mountain
 * level. Each UpgradeInfo's level is read from and written to PlayerPrefs under its cage type's
 * name: LoadData fills the levels, purchases raise them in memory, and OnDisable saves them. When
 * a dragon sits down in its cage, or when ShowUpgradePanel is called, UpdateView redraws progress,
 * icon, buy button and price using the cost asset loaded in Awake. Scroll events hide dragon hints
 * while the list moves and show them when the user stops on this panel's level.
 */
using UnityEngine;

public class UpgradePanelUI : MonoBehaviour
{
    public UpgradeInfo firstUpgrade;
    public UpgradeInfo secondUpgrade;    
    public GameObject upgradePanel;
    public GameObject upgradeButton;
    /// <summary>
    /// Compared with the index VerticalScrollRectSnap reports at the end of a user drag; only that
    /// index shows this panel's hints.
    /// </summary>
    public int levelNumberInMountain = 1;
    
                
    /// <summary>
    /// Set by the first ShowUpgradePanel, so the levels are loaded once more before the first draw.
    /// </summary>
    private bool _isStarted = false;
    private AbilitiesApgradesCosts _costsFIle;
    
    
    
                
                void Awake()
    {
        // The asset has to be found under a Resources folder with this name, since every price in
        // this class goes through it.
        _costsFIle = Resources.Load("AbilitiesApgradesCosts") as AbilitiesApgradesCosts;
    }
    
    
    
                void OnEnable()
    {
        DraggableCage.OnDragonSittedDownCallback += OnDragonSittedDownCallback;
        // Removing before adding keeps a single subscription even if the handlers are already
        // attached.
        VerticalScrollRectSnap.OnBeginDragging -= OnScrollBegin;
        VerticalScrollRectSnap.OnBeginDragging += OnScrollBegin;
        VerticalScrollRectSnap.OnEndDraggingByUser -= OnScrollEnd;
        VerticalScrollRectSnap.OnEndDraggingByUser += OnScrollEnd;
    }
    
    
    
    
    
    void OnDisable()
    {
        DraggableCage.OnDragonSittedDownCallback -= OnDragonSittedDownCallback;
        VerticalScrollRectSnap.OnBeginDragging -= OnScrollBegin;
        VerticalScrollRectSnap.OnEndDraggingByUser -= OnScrollEnd;
        // Levels bought while the panel was active reach PlayerPrefs here.
        SaveData();
    }


    private void Start()
    {
        upgradeButton.SetActive(firstUpgrade.dragonHillInfoUI.dragonObject.activeSelf || secondUpgrade.dragonHillInfoUI.dragonObject.activeSelf);
        LoadData();
    }


    private void UpgradesView()
    {     
        UpdateView(firstUpgrade);
        UpdateView(secondUpgrade);
    }
    
    
    private void LoadData()
    {
        firstUpgrade.level = PlayerPrefs.GetInt(firstUpgrade.dragonHillInfoUI.cageType.ToString(), 0);
        secondUpgrade.level = PlayerPrefs.GetInt(secondUpgrade.dragonHillInfoUI.cageType.ToString(), 0);
    }
    
    
    private void SaveData()
    {
        // A level is written only when it exceeds the stored one, so saving never lowers a stored
        // level.
        if (firstUpgrade.level > PlayerPrefs.GetInt(firstUpgrade.dragonHillInfoUI.cageType.ToString(), 0))
        {
            PlayerPrefs.SetInt(firstUpgrade.dragonHillInfoUI.cageType.ToString(), firstUpgrade.level);
        }
        
        if (secondUpgrade.level > PlayerPrefs.GetInt(secondUpgrade.dragonHillInfoUI.cageType.ToString(), 0))
        {
            PlayerPrefs.SetInt(secondUpgrade.dragonHillInfoUI.cageType.ToString(), secondUpgrade.level);
        }
        
        PlayerPrefs.Save();
    }

    
    private void UpdateView(UpgradeInfo info, bool isAfterUpgradeBought = false)
    {
        if (info.dragonHillInfoUI.dragonObject.activeSelf)
        { 
            // Fills one progress slot per bought level; for example, level 2 fills slots 0 and 1.
            for (int i = 0; i < info.level; i++)
            {
                info.upgardeUI.SetUpgradeLevelImageView(i);   
            }
            
            info.upgardeUI.UpdateUpgradeIcon(info.level, isAfterUpgradeBought);
            
            //is it hearts modal - than first hearts upgrade check both hearts upgrades levels:
            if (info.dragonHillInfoUI.cageType == CageType.MASTER_HEART_1 || info.dragonHillInfoUI.cageType == CageType.MASTER_HEART_2)
            {
                // Both heart cages read the first upgrade's level. With maxLevel 3, a first level
                // of 1 shows the button, while a first level of 2 shows it only if the second
                // dragon is present.
                info.upgardeUI.buyButton.gameObject.SetActive((firstUpgrade.level < (firstUpgrade.maxLevel - 1)) || (firstUpgrade.level < firstUpgrade.maxLevel && secondUpgrade.dragonHillInfoUI.dragonObject.activeSelf));
            }
            else
            {
                info.upgardeUI.buyButton.gameObject.SetActive((info.level < info.maxLevel));
            }
            
            if (info.upgardeUI.buyButton.gameObject.activeSelf)
            {
                if (info.dragonHillInfoUI.cageType == CageType.MASTER_HEART_1 || info.dragonHillInfoUI.cageType == CageType.MASTER_HEART_2)
                {
                    // The hearts price lags one level behind. At level 0 the index is -1, which
                    // the cost asset answers with 0 and the hearts view shows as free; level 1
                    // reads the first hearts cost.
                    info.upgardeUI.buyCost.text = _costsFIle.GetHeartsUpgradePriceByLevel(firstUpgrade.level - 1).ToString();
                    info.upgardeUI.SetBuyCost(_costsFIle.GetHeartsUpgradePriceByLevel(firstUpgrade.level - 1));
                }
                else
                {
                    info.upgardeUI.buyCost.text = _costsFIle.GetUpgradePrice(info).ToString();
                }
            }
        }

        // The question marker stands in for an absent dragon and is refreshed even when the rest
        // of the view is skipped.
        info.dragonHillInfoUI.ActivateQuestionObject(!info.dragonHillInfoUI.dragonObject.activeSelf);
    }


    public void BuyDurationUpgrade()
    {       
        // Only MASTER_HEART_1 takes the hearts price here; every other first upgrade uses the
        // regular table at its current level.
        int cost = (firstUpgrade.dragonHillInfoUI.cageType == CageType.MASTER_HEART_1) ? _costsFIle.GetHeartsUpgradePriceByLevel(firstUpgrade.level - 1) : _costsFIle.GetUpgradePrice(firstUpgrade);
        if (CollectedResourcesManager.Instance.CoinsCount - cost >= 0)
        {
            LevelSelectorSounds.Instance.PlayBuyButtonSound();
            CollectedResourcesManager.Instance.CoinsCount -= cost;
            firstUpgrade.level++;
            UpdateView(firstUpgrade, true);
            // The message is built after the increment, so it carries the newly bought level.
            SendAnalytics(GetMessageByDragonType(firstUpgrade));
        }
        else
        {
            // Passing this method as the callback lets the coin panel retry the same purchase.
            InAppManager.Instance.ShowCoinsPanel(cost, BuyDurationUpgrade, GetMessageByDragonType(firstUpgrade));
        }

    }


    public void BuySecondUpgrade()
    {
        int cost = _costsFIle.GetUpgradePrice(secondUpgrade);


        if (CollectedResourcesManager.Instance.CoinsCount - cost >= 0)
        {
            LevelSelectorSounds.Instance.PlayBuyButtonSound();
            CollectedResourcesManager.Instance.CoinsCount -= cost;
            secondUpgrade.level++;
            UpdateView(secondUpgrade, true);
            SendAnalytics(GetMessageByDragonType(secondUpgrade));
        }
        else
        {
            InAppManager.Instance.ShowCoinsPanel(cost, BuySecondUpgrade, GetMessageByDragonType(secondUpgrade));
        }

    }


    private void OnDragonSittedDownCallback(DragonHillInfoUI dragonInfo)
    {
        // Any dragon that sits down still gets its own hint shown below, whether or not it belongs
        // to this panel.
        if (dragonInfo.Equals(firstUpgrade.dragonHillInfoUI) || dragonInfo.Equals(secondUpgrade.dragonHillInfoUI))
        {
            ShowUpgradePanel();
        }
        
        if (dragonInfo.hintOfDragon)
        {
            dragonInfo.hintOfDragon.ShowHideHint(true);
        }
    }


    public void ShowUpgradePanel()
    {
        LevelSelectorSounds.Instance.PlayModalSound();
        
        if (!_isStarted)
        {
            _isStarted = true;
            LoadData();
        }
        UpgradesView();
        
        upgradePanel.SetActive(true);
    }
    
    
    private void OnScrollBegin()
    {
        //Hint hiding:
        TryToHideHint(firstUpgrade);
        TryToHideHint(secondUpgrade);
    }
    
    
    private void TryToHideHint(UpgradeInfo info)
    {
        if (info.dragonHillInfoUI.hintOfDragon != null)
        {
            info.dragonHillInfoUI.hintOfDragon.ShowHideHint(false);
        }
    }
    
    
    private void OnScrollEnd(int reahedLeelNum)
    {
        //Before some level:
        if (reahedLeelNum != levelNumberInMountain)
        {
            // Stopping on any other level hides the hints, the same way a drag start does.
            OnScrollBegin();
            return;
        }
        
        if (firstUpgrade.dragonHillInfoUI.cageType == CageType.MASTER_HEART_1)
        {
            // For the hearts pair only the first upgrade is checked, and at level 1 instead of 0.
            TryToShowDragonHint(firstUpgrade, 1);
            return;
        }
        
        TryToShowDragonHint(firstUpgrade);
        TryToShowDragonHint(secondUpgrade);
    }
    
    
    private void TryToShowDragonHint(UpgradeInfo info, int levelToCheck = 0)
    {
        // A hint appears only while the upgrade sits exactly at levelToCheck, so a further
        // purchase stops it.
        if (info.dragonHillInfoUI.hintOfDragon != null && info.level == levelToCheck)
        {
            info.dragonHillInfoUI.hintOfDragon.ShowHideHint(true);
        }
    }
    
    
    //I've made it here, cause this method work with two different sounds, and cant implement through inspector:
    public void PlayCloseSounds()
    {
        LevelSelectorSounds.Instance.PlayCloseButtonSound();
        // Invoke finds the method by its name string, so renaming PlayCloseModalSound silently
        // drops this delayed second sound.
        Invoke("PlayCloseModalSound", 0.1f);
    }


    private void PlayCloseModalSound()
    {
        LevelSelectorSounds.Instance.PlayModalCloseSound();
    }
    
    
    
    private string GetMessageByDragonType(UpgradeInfo dragonUpgrade)
    {
        string result = string.Empty;

        // Cage types without an analytics name yield an empty message, which SendAnalytics drops.
        if (AnalyticsKeysAndNames.GetNameForAnalytics(dragonUpgrade.dragonHillInfoUI.cageType) != string.Empty)
        {
            string levelName = ".";
            if (dragonUpgrade.dragonHillInfoUI.cageType == CageType.MASTER_HEART_1)
            {
                levelName += "1";
            }
            else if (dragonUpgrade.dragonHillInfoUI.cageType == CageType.MASTER_HEART_2)
            {
                levelName += "2";
            }
            else
            {
                // For example, a regular cage with analytics name N at level 2 gives "UN.2". Heart
                // cages always end in ".1" or ".2", depending on the cage type.
                levelName += dragonUpgrade.level;
            }

            result = "U" + AnalyticsKeysAndNames.GetNameForAnalytics(dragonUpgrade.dragonHillInfoUI.cageType) + levelName;
        }

        return result;
    }


    private void SendAnalytics(string message)
    {
        if (message == string.Empty)
            return;

        Amplitude.Instance.logEvent(message);
    }
}
