using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Seeds the saved cage statistics when none exist: one saved MASTER_ICE_DURATION cage with a
/// timeToOpen of 6, stored under level key "1".
/// </summary>
public class Testing : MonoBehaviour
{
    void Awake()
    {
        // Existing statistics are never overwritten.
        if (PlayerPrefs.HasKey ("DragonCageStatistics")) return;
        List<DragonCageInfo> cages = new List<DragonCageInfo>();
        AddNewCage(CageType.MASTER_ICE_DURATION, cages);
        Dictionary<string, List<DragonCageInfo>> allCages = new Dictionary<string, List<DragonCageInfo>>();
        allCages["1"] = cages;
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(allCages, false));
    }
    void AddNewCage(CageType type, List<DragonCageInfo> dragonCageInfo)
    {
        DragonCageInfo cage = new DragonCageInfo();
        cage.cageType = type;
        cage.isSaved = 1;
        cage.timeToOpen = 6;
        dragonCageInfo.Add(cage);
    }

    void Update()
    {
    
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

}
