/*
 * Runs the good level-end screen. Start waits for the loot burst animation, then enables each
 * target image's path mover. The first image's first step shows the panel and the quantity text,
 * which hides after its own animation; its second step adds the reward to the coin or gem total.
 * Events from the mission panel show the bad ending and enable the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PositiveLevelEndUI : MonoBehaviour
{
    public RectTransform lvlEndPanel;
    public RectTransform lootParent;
    public RectTransform quantityText;
    public RectTransform badLevelEnd;
    public GameObject shieldObject;

    public RectTransform coinsTargetPos;
    public RectTransform gemsTargetPos;

    public Sprite coinsSprite;
    public Sprite gemsSprite;
    public Text resourceQuantityText;

    [HideInInspector]
    public int resourceQuantity;
    [HideInInspector]
    public ResourceToAdd resource;

    /// <summary>
    /// The first argument is always true here; the second is true while the quantity text is shown
    /// and false after it is hidden.
    /// </summary>
    public static event Action<bool, bool> OnBonusCoinsAdded;
    public Image[] targetImages;
    public GameObject closeButton;
    public GameObject restartButton;
    public GameObject levelSelectorButton;

    /// <summary>
    /// When true, close and level selector appear only on the event that checks all missions are
    /// done; when false, they appear on the plain all-animations-completed event. The restart
    /// button appears on that plain event in both cases.
    /// </summary>
    public bool proceeedOnlyIfAllMissionsDone = false;

    void OnEnable()
    {
        // Only the first target image's mover drives the end sequence, so targetImages needs at
        // least one element with that component.
        targetImages[0].GetComponent<ResourceRandomPathMoveUI>().OnFirstStepRiched += EnableRestLevelEndObjects;
        targetImages[0].GetComponent<ResourceRandomPathMoveUI>().OnSecondStepRiched += UpdatedCollectables;
        GameMissionPanelUI.OnBadSaveAllCallback += EnableBadLevelEnd;
        GameMissionPanelUI.OnAllAnimationsCompleted += EnableButtons;
        GameMissionPanelUI.OnAllAnimationsCompletedWithCheckAllMissionsCompleted += EnableButtonsWhenOnlyAllMissionsDone;
    }

    void OnDisable()
    {
        targetImages[0].GetComponent<ResourceRandomPathMoveUI>().OnFirstStepRiched -= EnableRestLevelEndObjects;
        targetImages[0].GetComponent<ResourceRandomPathMoveUI>().OnSecondStepRiched -= UpdatedCollectables;
        GameMissionPanelUI.OnAllAnimationsCompletedWithCheckAllMissionsCompleted -= EnableButtonsWhenOnlyAllMissionsDone;
        GameMissionPanelUI.OnBadSaveAllCallback -= EnableBadLevelEnd;
        GameMissionPanelUI.OnAllAnimationsCompleted -= EnableButtons;
    }

    void Start()
    {
        // Invoke finds the method by its name string, so renaming EnableMoveByPathScript stops
        // this call without any compile error; the 0.1 s margin lets the loot animation finish
        // first.
        Invoke("EnableMoveByPathScript", lootParent.GetComponent<Animation>()["Loot_boom"].length + 0.1f);
    }

    void EnableMoveByPathScript()
    {
        for (int i = 0; i < targetImages.Length; i++)
        {
            targetImages[i].GetComponent<ResourceRandomPathMoveUI>().enabled = true;
        }
    }


    void EnableRestLevelEndObjects()
    {
        quantityText.gameObject.SetActive(true);
        lvlEndPanel.gameObject.SetActive(true);
        if (OnBonusCoinsAdded != null)
        {
            OnBonusCoinsAdded(true, true);
        }
        // Also called by name; the quantity text hides 0.1 s after its animation length.
        Invoke("DisableQuantityText", quantityText.GetComponent<Animation>()["Loot_text"].length + 0.1f);
    }


    void DisableQuantityText()
    {
        quantityText.gameObject.SetActive(false);
        if (OnBonusCoinsAdded != null)
        {
            OnBonusCoinsAdded(true, false);
        }
    }

    /// <summary>
    /// Only the first argument is used: the bad ending object is shown when it is false.
    /// </summary>
    void EnableBadLevelEnd(bool bad,bool value)
    {
        badLevelEnd.gameObject.SetActive(!bad);
    }

    void EnableShield(bool isGood)
    {
        shieldObject.SetActive(true);
        var anim = shieldObject.GetComponent<Animator>();
        if (anim != null)
        {
            // Picks the good or bad shield animation by isGood.
            anim.Play(isGood ? "Unbrecable" : "Unbrecable_bad");
        }
    }

    void EnableButtons()
    {
        restartButton.SetActive(true);
        if(proceeedOnlyIfAllMissionsDone)
        {
            return;
        }
        closeButton.SetActive(true);
        levelSelectorButton.SetActive(true);
    }

    void EnableButtonsWhenOnlyAllMissionsDone()
    {
        if (!proceeedOnlyIfAllMissionsDone)
        {
            return;
        }
        closeButton.SetActive(true);
        levelSelectorButton.SetActive(true);
    }

    void UpdatedCollectables()
    {
        // Any resource other than COINS is added to gems.
        if (resource == ResourceToAdd.COINS)
        {
            Collectable.CoinsColleceted += resourceQuantity;
        }
        else
        {
            Collectable.GemsCollected += resourceQuantity;
        }

        // Both running totals are copied, not just the amount added; e.g. 10 coins plus a reward
        // of 5 coins sets coinsToAdd to 15.
        CollectedResourcesManager.Instance.gemsToAdd = Collectable.GemsCollected;
        CollectedResourcesManager.Instance.coinsToAdd = Collectable.CoinsColleceted;
    }
}
