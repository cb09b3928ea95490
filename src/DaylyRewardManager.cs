/*
 * Decides when the daily reward modal appears: at most once per app run, and again only when the
 * calendar day has changed since it was last shown. The last show time is stored in PlayerPrefs.
 * If collected cages, coins or gems are still to be shown, the modal is made to wait. It appears
 * only when CoinsFlyUI reports the flight finished, which calls the modal's PlayAppearAnimation
 * through CallReward.
 */
using UnityEngine;
using System;
using System.Globalization;

public class DaylyRewardManager : MonoBehaviour
{
    // все это делается от той логики, что если 1) клетки еще летают на другую группу гемов
    // 2) в том порядке, чтобы не мешало с другими модалками

    public DaylyRewardModal modalPrefab;

    /// <summary>
    /// Empty until ShowModal runs. When empty, the fly-finished event does nothing.
    /// </summary>
    Action CallReward;

    void OnEnable()
    {
        CallReward = null;
        // Set on the prefab before Instantiate, so each copy inherits it and decides in its own
        // OnEnable whether to show itself right away.
        modalPrefab.waitFroCallFromOutsideToShowmodal = false;
        

        if (CollectedResourcesManager.Instance.CagesCount > 0 || CollectedResourcesManager.Instance.coinsToAdd > 0 || CollectedResourcesManager.Instance.gemsToAdd > 0)
        {
            modalPrefab.waitFroCallFromOutsideToShowmodal = true;
            // Removing the handler before adding it keeps a second OnEnable from subscribing it
            // twice.
            CoinsFlyUI.OnResourcesFinishedFly -= CheckForRewardAfterColectablesFly;
            CoinsFlyUI.OnResourcesFinishedFly += CheckForRewardAfterColectablesFly;
        }

        CheckIfModalNeeded();
    }

    void OnDisable()
    {
        CoinsFlyUI.OnResourcesFinishedFly -= CheckForRewardAfterColectablesFly;

        
    }

    void CheckForRewardAfterColectablesFly(int cagesNum)
    {
        
        // Handles the event only once, so later resource flights don't replay the appear
        // animation.
        CoinsFlyUI.OnResourcesFinishedFly -= CheckForRewardAfterColectablesFly;
        if (CallReward != null)
        {
            
            CallReward();
        }
    }

    /// <summary>
    /// Static, so it survives scene reloads and resets only when the app starts again.
    /// </summary>
    static bool _alreadyCheckOnThisGameStart = false;

    void CheckIfModalNeeded()
    {
        // Until this PlayerPrefs key is set, no modal appears during this run.
        if (PlayerPrefs.GetInt("TutorLevelSelectorComplete", 0) == 0)
        {
            _alreadyCheckOnThisGameStart = true;

            return;
        }

        //если в первый раз после установки, то null
        if (!String.IsNullOrEmpty(PlayerPrefs.GetString("LastDaylyRewardDate")))
        {
            var date = DateTime.Parse(PlayerPrefs.GetString("LastDaylyRewardDate"), CultureInfo.InvariantCulture);

            // Compares calendar dates only. A show at 23:50 yesterday and a check at 00:10 today
            // give 1.
            int daysShowAgo = (int)(DateTime.Now.Date - date.Date).TotalDays;

            if (daysShowAgo >= 1)
            {
                // A new day clears the once-per-run guard, so the modal can appear again without
                // restarting the app.
                _alreadyCheckOnThisGameStart = false;
            }

            if (_alreadyCheckOnThisGameStart) return;

            _alreadyCheckOnThisGameStart = true;

            if (daysShowAgo >= 1)
            {
                ShowModal();
            }
        }
        else
        {
            // First launch with no stored date: the guard is not set here, but ShowModal stores a
            // date, so later checks in this run use the branch above and find 0 days.
            if (_alreadyCheckOnThisGameStart) return;

            ShowModal();
        }
    }

    void ShowModal()
    {
        // Written with DateTime.ToString and read back with DateTime.Parse, both in the invariant
        // culture's format, so a change of the device's language or region reads it the same.
        PlayerPrefs.SetString("LastDaylyRewardDate", DateTime.Now.ToString(CultureInfo.InvariantCulture)); 

        var modal = Instantiate(modalPrefab.gameObject);

        // Keeps the new instance's appear method so the fly-finished handler can show this exact
        // modal.
        CallReward = modal.GetComponent<DaylyRewardModal>().PlayAppearAnimation;

        Amplitude.Instance.logEvent("ShowDaily");
    }

}
