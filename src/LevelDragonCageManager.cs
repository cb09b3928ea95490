/*
 * Restores, tracks and saves which dragon cages in the active scene were rescued. On enable it
 * loads the saved cage list for this scene, hides cages already rescued, then listens for rescues
 * on cages still shown. A rescue marks the matching entry and queues the cage type. On disable it
 * stops listening and, once the tutorial is complete, writes the list back and replaces the shared
 * cagesToAdd queue with this session's rescues.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelDragonCageManager : MonoBehaviour
{
    public List<DragonCageState> dragonCages = new List<DragonCageState>();

    /// <summary>
    /// Saved cage lists for every scene, keyed by scene name; only the active scene's entry is
    /// changed here.
    /// </summary>
    private Dictionary<string, List<DragonCageInfo>> _dragonCagesJSON = new Dictionary<string, List<DragonCageInfo>>();

    private List<DragonCageInfo> _dragonCageInfo = new List<DragonCageInfo>();

    private List<CageType> _cagesToAdd = new List<CageType>();

    private void OnEnable()
    {
        // Runs before subscribing, so cages hidden as already rescued are skipped by the
        // activeSelf check.
        GetCageStateFromJson();

        for (var i = 0; i < dragonCages.Count; i++)
        {
            if (dragonCages[i] && dragonCages[i].gameObject.activeSelf)
            {
                dragonCages[i].GetComponent<DragonSave>().DragonRescued += OnDragonRescued;
            }
        }
    }

    private void OnDisable()
    {
        for (var i = 0; i < dragonCages.Count; i++)
        {
            if (dragonCages[i] && dragonCages[i].gameObject.activeSelf)
            {
                dragonCages[i].GetComponent<DragonSave>().DragonRescued -= OnDragonRescued;
            }
        }

        SaveCageProgressOfLevel();
    }

    private void GetCageStateFromJson()
    {
        _dragonCageInfo = new List<DragonCageInfo>();
        for (var i = 0; i < dragonCages.Count; i++)
        {
            if (dragonCages[i])
            {
                // A cage's index in dragonCages is what later ties a saved entry back to its scene
                // object.
                dragonCages[i].cageState.indexInLevel = i;
                _dragonCageInfo.Add(dragonCages[i].cageState);
            }
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ConstansPrefs.DragonCageStatistics)))
        {
            _dragonCagesJSON = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString(ConstansPrefs.DragonCageStatistics));
            if (_dragonCagesJSON.ContainsKey(SceneManager.GetActiveScene().name))
            {
                List<DragonCageInfo> dragonCagesList = _dragonCagesJSON[SceneManager.GetActiveScene().name];
                // The saved list replaces the one built above, so later rescues update and save
                // the loaded entries.
                _dragonCageInfo = dragonCagesList;
                for (var i = 0; i < dragonCagesList.Count; i++)
                {
                    for (var f = 0; f < dragonCages.Count; f++)
                    {
                        // An entry matches only a cage of the same type at the same index, so
                        // entries with index -1 never match.
                        if ((dragonCages[f].cageState.cageType == dragonCagesList[i].cageType) && (f == dragonCagesList[i].indexInLevel))
                        {
                            dragonCages[f].gameObject.SetActive(!(dragonCagesList[i].isSaved == 1));
                            if (dragonCagesList[i].isSaved == 1) {
                                UserMissionManager.CountResquedDragon();
                            }
                        }
                    }
                }
            }
            else
            {
                _dragonCagesJSON.Add(SceneManager.GetActiveScene().name, _dragonCageInfo);
            }

        }
        else
        {
            _dragonCagesJSON[SceneManager.GetActiveScene().name] = _dragonCageInfo;
        }
    }

    private void SaveCageProgressOfLevel()
    {
        // Until the tutorial flag is set, nothing from this level is saved or queued.
        if (PlayerPrefs.GetInt(ConstansPrefs.TutorLevelComplete,0) == 1)
        {
            SetCageStateToJson();
            // Clearing and re-adding replaces the queue with this level's rescues, and each Add
            // rewrites the saved queue.
            CollectedResourcesManager.Instance.cagesToAdd.Clear();
            for (int i = 0; i < _cagesToAdd.Count; i++)
            {
                CollectedResourcesManager.Instance.cagesToAdd.Add(_cagesToAdd[i]);
            }
        }
    }

    private void SetCageStateToJson()
    {
        _dragonCagesJSON[SceneManager.GetActiveScene().name] = _dragonCageInfo;
        string dragonCages = Tiny.Json.Encode(_dragonCagesJSON, false);
        PlayerPrefs.SetString(ConstansPrefs.DragonCageStatistics, dragonCages);
    }

    private void OnDragonRescued(DragonCageState dragonState)
    {
        for (var i = 0; i < _dragonCageInfo.Count; i++)
        {
            if ((_dragonCageInfo[i].cageType == dragonState.cageState.cageType) && (_dragonCageInfo[i].indexInLevel == dragonState.cageState.indexInLevel))
            {
                _dragonCageInfo[i].isSaved = 1;
                // Only the first matching entry is marked.
                break;
            }
        }
        _cagesToAdd.Add(dragonState.cageState.cageType);
    }

    public void MakeDragonSaved(DragonCageInfo cageinfo)
    {
        cageinfo.isSaved = 1;
        // Index -1 keeps this entry from hiding any scene cage on later loads.
        cageinfo.indexInLevel = -1;
        _dragonCageInfo.Add(cageinfo);
        _cagesToAdd.Add(cageinfo.cageType);
        // The cage state is written at once, but the queued type reaches the shared queue only on
        // disable.
        SetCageStateToJson();
    }

}
