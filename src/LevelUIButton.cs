/*
 * Shows a level button's three medal flags, read from PlayerPrefs keys built as levelNameToLoad
 * plus a suffix, e.g. "Level3" gives "Level3IsUndamagedCompleted". For the level just played,
 * medals still listed in medalsToAdd stay hidden. They appear one at a time when GatesUI reports
 * them attached, and all stored flags are read again after every medal has arrived.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class LevelUIButton : MonoBehaviour
{
    public string levelName;
    public string levelNameToLoad;
    public string levelNameLocalizationKey;
    public UserMission missions;
    public GameObject flagParent;
    public FlagInfo saveAllFlag;
    public FlagInfo killAllFlag;
    public FlagInfo stayUntouchedFlag;

    private void OnEnable()
    {
        GatesUI.OnMedalAttachedToGates += UpdateView;
    }

    private void OnDisable()
    {
        GatesUI.OnMedalAttachedToGates -= UpdateView;
        // Removing a handler that was never added does nothing, so this is harmless when Start did
        // not subscribe.
        GatesUI.OnAllMedalsAttached -= CheckFlagsAfterMedalsEndFly;
    }

    void Start()
    {
        if (flagParent.activeSelf)
        {
            // Medal indices 0, 1 and 2 stand for save-all, kill-all and untouched. A flag already
            // earned but still waiting in medalsToAdd stays off until its medal flies in.
            if (LevelSettings.Instance.levelNameToLoad == levelNameToLoad)
            {
                saveAllFlag.flagOn.SetActive((PlayerPrefs.GetInt(levelNameToLoad + "IsResqueDragonsCompleted", 0) == 1) &&
                                             !CollectedResourcesManager.Instance.medalsToAdd.Contains(0));
                killAllFlag.flagOn.SetActive((PlayerPrefs.GetInt(levelNameToLoad + "IsMonkeyKillingCompleted", 0) == 1) &&
                                             !CollectedResourcesManager.Instance.medalsToAdd.Contains(1));
                stayUntouchedFlag.flagOn.SetActive((PlayerPrefs.GetInt(levelNameToLoad + "IsUndamagedCompleted", 0) == 1) &&
                                               !CollectedResourcesManager.Instance.medalsToAdd.Contains(2));
                GatesUI.OnAllMedalsAttached += CheckFlagsAfterMedalsEndFly;
            }
            else
            {
                CheckIfFlagsShouldBeActivated();
            }
        }
    }

    private void CheckIfFlagsShouldBeActivated()
    {
        saveAllFlag.flagOn.SetActive( PlayerPrefs.GetInt(levelNameToLoad + "IsResqueDragonsCompleted", 0) == 1 );
        killAllFlag.flagOn.SetActive(PlayerPrefs.GetInt(levelNameToLoad + "IsMonkeyKillingCompleted", 0) == 1 );
        stayUntouchedFlag.flagOn.SetActive( PlayerPrefs.GetInt(levelNameToLoad + "IsUndamagedCompleted", 0) == 1 );
    }
    
    private void CheckFlagsAfterMedalsEndFly()
    {
        // Unsubscribes first, so the recheck happens only once.
        GatesUI.OnAllMedalsAttached -= CheckFlagsAfterMedalsEndFly;
        CheckIfFlagsShouldBeActivated();
    }

    private void UpdateView(int value)
    {
        if (flagParent.activeSelf)
        {
            if (LevelSettings.Instance.levelNameToLoad != null &&
                LevelSettings.Instance.levelNameToLoad == levelNameToLoad)
            {
                switch (value)
                {
                    // -1 means no flag to raise.
                    case - 1:
                        break;

                    case 0:
                        saveAllFlag.flagOn.SetActive(true);
                        saveAllFlag.flagAnimator.Play("FlagIn");
                        break;

                    case 1:
                        killAllFlag.flagOn.SetActive(true);
                        killAllFlag.flagAnimator.Play("FlagIn");
                        break;

                    case 2:
                        stayUntouchedFlag.flagOn.SetActive(true);
                        stayUntouchedFlag.flagAnimator.Play("FlagIn");
                        break;
                }
            }
        }
    }
}
