/*
 * Builds the first mountain's tutorial cage carousel and records what happens to its cages. Before
 * the first checkpoint, Start creates one ad-revive cage under the inventory transform and then
 * raises OnInventoryIsInited. Events from the smiths, the scroll snap and the tutorial selector
 * set 0/1 flags on matching records in a string-keyed dictionary of cage lists. SaveCagesToJson
 * reloads that dictionary from PlayerPrefs, replaces the "tutor" list and writes it back as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tiny;

public class CageInventoryUIFirstMountain : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance, which searches the scene only while this is null.
	/// </summary>
	private static CageInventoryUIFirstMountain _instance;

	public CageInfoUI[] cageInfo;
	public SmithCageBreaker[] smiths;
	public DragonHillInfoUI[] dragonsHillInfo;
	public RectTransform inventoryTransform;

	/// <summary>
	/// Set only by GetCagesFromJson, so Start builds the carousel at most once per object.
	/// </summary>
	private bool _isInited = false;

	/// <summary>
	/// Each list holds cage records whose isNew, isOnDropZone and isOpened flags go from 0 to 1.
	/// </summary>
	private Dictionary<string, List<DragonCageInfo>> _dragonCagesJSON = 
		new Dictionary<string, List<DragonCageInfo>> ();

	public static event Action OnInventoryIsInited;

	public static CageInventoryUIFirstMountain Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<CageInventoryUIFirstMountain> ();
			}
			return _instance;
		}
	}

	private void Start()
	{
		if (!_isInited)
		{
			if (!TutorialFullMountain.IsFirstCheckPointReached)
			{
				GetCagesFromJson ();
			}
		}
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable so that the static events don't call a
	/// disabled or destroyed screen.
	/// </summary>
	private void OnEnable()
	{
		for (int i = 0; i < smiths.Length; i++)
		{
			smiths [i].OnCageHasBeenOpened += OnCageHasBeenOpened;
			smiths [i].OnCageHasBeenDropped += OnCageHasBeenDropped;
		}
		HorizontalScrollRectSnap.OnDragFinished += OnDragFinished;
		TutorialLevelSelector.OnFireDragonTutor += OnCageHasBeenOpened;
	}

	private void OnDisable()
	{
		for (int i = 0; i < smiths.Length; i++)
		{
			smiths [i].OnCageHasBeenOpened -= OnCageHasBeenOpened;
			smiths [i].OnCageHasBeenDropped -= OnCageHasBeenDropped;
		}
		HorizontalScrollRectSnap.OnDragFinished -= OnDragFinished;
		TutorialLevelSelector.OnFireDragonTutor -= OnCageHasBeenOpened;
	}

	private void OnCageHasBeenOpened(DragonCageInfo cageInfo)
	{
		foreach (KeyValuePair<string, List<DragonCageInfo>> cage in _dragonCagesJSON)
		{
			List<DragonCageInfo> dragonCageInfos = cage.Value;
			// Matching uses DragonCageInfo.Equals. Only the first match whose flag is still 0 is
			// marked before the loop breaks, so with two equal records each event marks one of
			// them.
			var dragonCage = dragonCageInfos.Find((DragonCageInfo info) => info.Equals(cageInfo));
			if (dragonCage != null && dragonCage.isOpened == 0)
			{
				dragonCage.isOpened = 1;
				break;
			}
		}
	}

	private void OnCageHasBeenDropped(DragonCageInfo cageInfo)
	{
		foreach (KeyValuePair<string, List<DragonCageInfo>> cage in _dragonCagesJSON)
		{
			List<DragonCageInfo> dragonCageInfos = cage.Value;
			var dragonCage = dragonCageInfos.Find((DragonCageInfo info) => info.Equals(cageInfo));
			if (dragonCage != null && dragonCage.isOnDropZone == 0)
			{
				dragonCage.isOnDropZone = 1;
				break;
			}
		}
	}

	private void OnDragFinished(DragonCageInfo cageInfo)
	{
		foreach (KeyValuePair<string, List<DragonCageInfo>> cage in _dragonCagesJSON)
		{
			List<DragonCageInfo> dragonCageInfos = cage.Value;
			var dragonCage = dragonCageInfos.Find((DragonCageInfo info) => info.Equals(cageInfo));
			// A finished carousel drag marks the cage as seen by setting isNew from 0 to 1.
			if (dragonCage != null && dragonCage.isNew == 0)
			{
				dragonCage.isNew = 1;
				break;
			}
		}
	}

	public Transform GetPositionOfDragonPlaceOnHill(CageType type)
	{
		// Array.Find returns null when every spot of this type shows an active dragon, and reading
		// transform then throws, so callers need a free spot.
		return Array.Find (dragonsHillInfo, (DragonHillInfoUI dh) => dh.cageType == type && !dh.dragonObject.activeSelf).transform;
	}

	private void GetCagesFromJson()
	{
		CreateCageInCarousel (CageType.MASTER_ADS_REVIVE);

		_isInited = true;
		if (OnInventoryIsInited != null) {
			OnInventoryIsInited ();
		}
	}

	private void CreateCageInCarousel(CageType type)
	{
		// The given type must exist in cageInfo; otherwise cageInfoUI is null.
		CageInfoUI cageInfoUI = Array.Find (cageInfo, (CageInfoUI c) => c.type == type);
		GameObject cageObject = Instantiate (cageInfoUI.cagePrefab, Vector3.zero, Quaternion.identity);
		DraggableCage draggableCage = cageObject.GetComponent<DraggableCage> ();
		// SetParent keeps world position, so scale and local position are reset afterwards.
		cageObject.transform.SetParent (inventoryTransform);
		cageObject.transform.localScale = Vector3.one;
		cageObject.transform.localPosition = Vector3.zero;

		// Only the ad-revive cage gets a nonzero timeToOpen and isFreeToOpen set to true.
		int timeToOpen = type == CageType.MASTER_ADS_REVIVE ? 7200 : 0;

		draggableCage.cageInfo = new DragonCageInfo
		{
			cageType = type,
					isNew = 1,
					isOnDropZone = 0,
					isOpened = 0,
					isSaved = 1,
					timeToOpen = timeToOpen,
					isFreeToOpen = (type == CageType.MASTER_ADS_REVIVE) ? true : false
		};
	}

	private void SaveCagesToJson()
	{
		// A missing or empty string leaves the in-memory dictionary as it is.
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("DragonCageStatistics"))) {
			_dragonCagesJSON = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>> 
				(PlayerPrefs.GetString ("DragonCageStatistics"));
		}

		DragonCageInfo dragonCageInfo = new DragonCageInfo
		{
			cageType = CageType.MASTER_ADS_REVIVE,
			isNew = 1,
			isOnDropZone = 0,
			isOpened = 1,
			isSaved = 1
		};

		const string key = "tutor";

		// Either branch leaves "tutor" holding exactly one opened ad-revive cage, whatever was
		// stored before.
		if (!_dragonCagesJSON.ContainsKey (key))
		{
			_dragonCagesJSON.Add(key, new List<DragonCageInfo> {dragonCageInfo});
		}
		else
		{
			_dragonCagesJSON[key] = new List<DragonCageInfo> {dragonCageInfo};
		}

		PlayerPrefs.SetString ("DragonCageStatistics", Json.Encode (_dragonCagesJSON, false));
		PlayerPrefs.Save ();
	}
}
