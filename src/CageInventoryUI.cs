/*
 * Keeps the saved state of every creature cage as lists of DragonCageInfo, read from PlayerPrefs
 * under one key the first time the object is enabled and written back on every disable. On load,
 * each list is grouped by cage type and its heart cages are moved to the front. Each saved cage
 * then either becomes a prefab instance, in the inventory or on a matching breaker's drop zone,
 * or, once opened, fills a free creature slot on the hill. After that, events from the breakers,
 * the snap scroll and the tutorial flip the opened, dropped and seen flags from 0 to 1 in memory,
 * so the next save keeps them. OnInventoryIsInited fires once loading has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CageInventoryUI : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter, which fills it by a scene search the first time it is read
	/// while null.
	/// </summary>
	private static CageInventoryUI _instance;

    public CageInfoUI[] cageInfo;
    public SmithCageBreaker[] smiths;
    public DragonHillInfoUI[] dragonsHillInfo;
    public RectTransform inventoryTransform;
    public static event Action OnInventoryIsInited;

    private bool _isInited;

    /// <summary>
    /// Holds the decoded save; its keys are only iterated, never looked up, and its flags use 0 and
    /// 1 for false and true.
    /// </summary>
    private Dictionary<string, List<DragonCageInfo>> _dragonCagesJSON = new Dictionary<string, List<DragonCageInfo>>();

    public static CageInventoryUI Instance {
	    get {
		    if (_instance == null)
		    {
			    _instance = FindObjectOfType<CageInventoryUI>();
		    }
		    return CageInventoryUI._instance;
	    }
    }

	/// <summary>
	/// Handlers are attached on every enable and removed in OnDisable, so each stays attached once;
	/// loading runs only on the first enable because _isInited then stays true.
	/// </summary>
	private void OnEnable()
	{
        for (int i = 0; i < smiths.Length; i++)
        {
            smiths[i].OnCageHasBeenOpened += OnCageHasBeenOpened;
            smiths[i].OnCageHasBeenDropped += OnCageHasBeenDropped;
        }

        HorizontalScrollRectSnap.OnDragFinished += OnDragFinished;
        TutorialLevelSelector.OnFireDragonTutor += OnCageHasBeenOpened;

        // on initial inventory initializing
        if (!_isInited)
            GetCagesFromJson();
	}

    private void OnDisable()
    {
        for (int i = 0; i < smiths.Length; i++)
        {
            smiths[i].OnCageHasBeenOpened -= OnCageHasBeenOpened;
            smiths[i].OnCageHasBeenDropped -= OnCageHasBeenDropped;
        }

        HorizontalScrollRectSnap.OnDragFinished -= OnDragFinished;
        TutorialLevelSelector.OnFireDragonTutor -= OnCageHasBeenOpened;

        // Saving here persists changed flags whenever the object is disabled or destroyed, not
        // only on quit.
        SaveCagesToJson();
    }

    /// <summary>
    /// Matching relies on DragonCageInfo.Equals; only the first equal cage in a list is checked,
    /// and the break stops after one change, so a list whose match is already opened is passed over
    /// for the next list.
    /// </summary>
    private void OnCageHasBeenOpened(DragonCageInfo cageInfo)
    {
        foreach(KeyValuePair<string, List<DragonCageInfo>>pair in _dragonCagesJSON)
        {
            var cages = pair.Value;
            var cageToChange = cages.Find(c => { return c.Equals(cageInfo); });

            if (cageToChange != null && cageToChange.isOpened == 0)
            {
                cageToChange.isOpened = 1;
                break;
            }
        }
    }

    /// <summary>
    /// Same search as the open handler, but for the drop-zone flag.
    /// </summary>
    private void OnCageHasBeenDropped(DragonCageInfo cageInfo)
    {
        foreach(KeyValuePair<string, List<DragonCageInfo>>pair in _dragonCagesJSON)
        {
            var cages = pair.Value;
            var cageToChange = cages.Find(c => { return c.Equals(cageInfo); });

            if (cageToChange != null && cageToChange.isOnDropZone == 0)
            {
                cageToChange.isOnDropZone = 1;
                break;
            }
        }
        SaveCagesToJson();
    }

    private void OnDragFinished(DragonCageInfo cageInfo)
    {
        foreach(KeyValuePair<string, List<DragonCageInfo>>pair in _dragonCagesJSON)
        {
            var cages = pair.Value;
            var cage = cages.Find(c => { return c.Equals(cageInfo); });

            if (cage != null && cage.isNew == 0) // если статус = 0, то мы его еще не видели и можем поменять!
            {
                cage.isNew = 1; // изменяем статус на 1, т.к. мы уже его посмотрели =)
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first hill slot of the given type whose creature object is still inactive, which
    /// is the next free spot.
    /// </summary>
    public Transform GetPositionOfDragonPlaceOnHill(CageType type)
    {
        return Array.Find(dragonsHillInfo, dh => dh.cageType == type && !dh.dragonObject.activeSelf).transform;
    }

    // Load JSON info from PlayerPrefs every launch
    private void GetCagesFromJson()
    {
        // A missing or empty value skips loading and leaves the dictionary empty, but the
        // inventory is still marked ready and the event still fires.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("DragonCageStatistics", null)))
        {
            _dragonCagesJSON = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));

            foreach (KeyValuePair<string, List<DragonCageInfo>> pair in _dragonCagesJSON)
            {
                var cagesList = pair.Value;
                
                cagesList.Sort((cage1, cage2) => cage1.cageType.CompareTo(cage2.cageType));
                PlaceHeartDragonsTpFrontOfList(cagesList);

                for (int j = 0; j < cagesList.Count; j++)
                {
                    // Only cages with isSaved set get an object; the others stay in the data and
                    // are saved back unchanged.
                    if (cagesList[j].isSaved == 1)
                    {
                        // если клетка ещё заклинена в сейф баре - то инстанцируем её в инвентарь
                        if (cagesList[j].isOpened != 1)
                        {
                            var cageUI = Array.Find(cageInfo, c => c.type == cagesList[j].cageType);
                            var cageObject = Instantiate(cageUI.cagePrefab, Vector3.zero, Quaternion.identity);

                            var draggableCage = cageObject.GetComponent<DraggableCage>();

                            // A dropped cage goes to the first breaker of the same type whose drop
                            // zone can take a cage; all others go to the inventory.
                            cageObject.transform.SetParent(cagesList[j].isOnDropZone != 1 ?
                                inventoryTransform :
                                Array.Find(smiths, sm => sm.cageInfo.cageType == cageUI.type && sm.dropZone.CanDropCage).dropZone.transform);

                            cageObject.transform.localScale = Vector3.one;
                            cageObject.transform.localPosition = Vector3.zero;

                            if (cagesList[j].isOnDropZone == 1)
                                cageObject.transform.position = cageObject.transform.parent.position;

                            draggableCage.cageInfo = cagesList[j];

                            // The new badge shows while isNew is still 0, meaning not yet seen;
                            // MASTER_HEART_1 cages never have their badge set here.
                            if (cagesList[j].cageType != CageType.MASTER_HEART_1)
                                draggableCage.newStateObject.SetActive(cagesList[j].isNew == 0);
                        }
                        // иначе (если она уже открыта, инстанцируем дракона)
                        else
                        {
                            // Each opened cage claims one more inactive slot of its type, so two
                            // opened cages of one type light two slots.
                            if (cagesList[j].cageType != CageType.MASTER_HEART_1)
                            {
                                var dragonUI = Array.Find(dragonsHillInfo, dh => dh.cageType == cagesList[j].cageType && !dh.dragonObject.activeSelf);
                                dragonUI.ActivateDragonObject(true);
                            }
                        }
                    }
                }
            }
        }

        // Set even when nothing was stored, so a later enable never reloads and overwrites flags
        // changed in memory.
        _isInited = true;
        if (OnInventoryIsInited != null)
            OnInventoryIsInited();
    }

    /// <summary>
    /// Each heart cage found is swapped with the first place after the hearts already moved, and
    /// isFreeToOpen becomes true only for MASTER_HEART_1. For example, [A, H1, B, H2] becomes
    /// [H1, A, B, H2] at i=1, then [H1, H2, B, A] at i=3.
    /// </summary>
    private void PlaceHeartDragonsTpFrontOfList(List<DragonCageInfo> list)
    {
        int front = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].cageType == CageType.MASTER_HEART_1 || list[i].cageType == CageType.MASTER_HEART_2)
            {
				var heartInfo = list [i];
				heartInfo.isFreeToOpen = heartInfo.cageType == CageType.MASTER_HEART_1;
                list[i] = list[front];
                list[front++] = heartInfo;
            }
        }
    }

    private void MakeHeartDragonCageFreeToOpen(CageInfoUI cage)
    {

    }
        

    private void SaveCagesToJson()
    {
        // Writes the whole dictionary, including cages without isSaved, under the same key it was
        // read from; PlayerPrefs.Save writes it to disk at once.
        PlayerPrefs.SetString("DragonCageStatistics", Tiny.Json.Encode(_dragonCagesJSON, false));
        PlayerPrefs.Save();
    }
}
