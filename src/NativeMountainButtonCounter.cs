using System;
using UnityEngine;
using UnityEngine.UI;
using Tiny;
using System.Collections.Generic;

/// <summary>
/// Badge counting cages that are saved but not yet opened across all levels. When a level has just
/// delivered cages, the displayed number is first lowered by that amount. It is raised again with
/// an "update" animation when the resource fly-in finishes, so the increase is seen.
/// </summary>
public class NativeMountainButtonCounter : MonoBehaviour
{
    public Text counter;
    public Animator animator;

    void OnEnable()
    {
        // Runs before Start, so the text that Start parses has already been set here.
        UpdateCounter();
        MainMenuBehavior.OnLevelSelectorOpened -= UpdateCounter;
        MainMenuBehavior.OnLevelSelectorOpened += UpdateCounter;
    }

    void OnDisable()
    {
        MainMenuBehavior.OnLevelSelectorOpened -= UpdateCounter;
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
    }

    void Start()
    {
        CheckIfNewCagesAppearedOnScreeAfterLevel();
    }

    void ActivateVisualObjects(bool isActive)
    {
        // Deactivating the whole object also runs OnDisable, which drops the event subscriptions.
        gameObject.SetActive(isActive);
        counter.gameObject.SetActive(isActive);
    }

    void TempShowHideObjects(bool isShown)
    {
        // Only the image and text are switched off, so the object stays active and still receives
        // the fly-finished event.
        gameObject.GetComponent<Image>().enabled = isShown;
        counter.enabled = isShown;
    }

    void UpdateCounter()
    {
        int newCagesCounter = 0;
        var allCages = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));

        if (allCages != null && allCages.Keys.Count > 0) {
            foreach (KeyValuePair<string, List<DragonCageInfo>> d in allCages) {
                var cages = d.Value;

                for (int i = 0; i < cages.Count; i++) {
                    if (cages[i].isSaved == 1 && cages[i].isOpened != 1) {
                        newCagesCounter += 1;
                    }
                }
            }
        }

        // With no unopened cages the badge disappears instead of showing 0.
        if (newCagesCounter == 0) {
            ActivateVisualObjects(false);
            return;
        }
        counter.text = newCagesCounter.ToString();
    }

    void CheckIfNewCagesAppearedOnScreeAfterLevel()
    {
        if (CollectedResourcesManager.Instance.CagesCount > 0) {
            CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
            CoinsFlyUI.OnResourcesFinishedFly += OnResourcesFinishedFly;
            int currentCounter = Convert.ToInt32(counter.text);

            // Example: the badge shows 5 and the level brought 2 cages, so it shows 3 now and 5
            // after the fly-in; reaching 0 hides the visuals until then.
            if (currentCounter >= CollectedResourcesManager.Instance.CagesCount) {
                currentCounter -= CollectedResourcesManager.Instance.CagesCount;
                counter.text = currentCounter.ToString();
                if(currentCounter == 0)
                TempShowHideObjects(false);
            } else {
                // If the count is smaller than the delivered cages, the badge is left as is and no
                // update is awaited.
                CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
            }
        }          
    }

   void OnResourcesFinishedFly(int newNum)
    {
        // One-shot: the handler runs for a single fly-in per subscription.
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;

        if (!counter.enabled)
            TempShowHideObjects(true);
        
        animator.SetTrigger("update");
        int currentNum = Convert.ToInt32(counter.text);

        currentNum += newNum;

        counter.text = currentNum.ToString();
    }
}
