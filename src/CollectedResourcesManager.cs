/*
 * Keeps a list of items earned in a level that are waiting to be added, saved as JSON in
 * PlayerPrefs under a key set by each subclass. The constructor loads the list, and every Add or
 * Clear rewrites the whole saved list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wallet (coins and gems) and the loot of the last level that waits for the map or the chest
/// screen, all kept in PlayerPrefs. A lazily created singleton provides the reads and writes.
/// </summary>
public class CollectedResourcesManager
{
	private const string KeysToAddCount = "KeysToAddCount";

	private static CollectedResourcesManager _instance;

	public static event Action<int> OnGemsCountChanged;

	/// <summary>
	/// Read from PlayerPrefs at each use, so a reset of the saved progress empties it too.
	/// </summary>
	public CagesToAdd cagesToAdd
	{
		get
		{
			return new CagesToAdd();
		}
	}

	public MedalsToAdd medalsToAdd
	{
		get
		{
			return new MedalsToAdd();
		}
	}

	public static CollectedResourcesManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CollectedResourcesManager();
			}
			return _instance;
		}
	}

	public int CoinsCount
	{
		get
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.TotalCoinsCount);
		}
		set
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.TotalCoinsCount, value);
			PlayerPrefs.Save();
		}
	}

	public int GemsCount
	{
		get
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.TotalGemsCount);
		}
		set
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.TotalGemsCount, value);
			PlayerPrefs.Save();
			if (OnGemsCountChanged != null)
			{
				OnGemsCountChanged(value);
			}
		}
	}

	public int coinsToAdd
	{
		get
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.CoinsToAddCount);
		}
		set
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.CoinsToAddCount, value);
		}
	}

	public int gemsToAdd
	{
		get
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.GemsToAddCount);
		}
		set
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.GemsToAddCount, value);
		}
	}

	public int keysToAdd
	{
		get
		{
			return PlayerPrefs.GetInt(KeysToAddCount);
		}
		set
		{
			PlayerPrefs.SetInt(KeysToAddCount, value);
		}
	}

	public int CagesCount
	{
		get
		{
			return cagesToAdd.Count;
		}
	}
}

public class MedalsToAdd : ItemsToAddAfterLevel<int>
{
	public MedalsToAdd()
		: base("MedalsToAdd")
	{
	}
}

public class CagesToAdd : ItemsToAddAfterLevel<CageType>
{
	public CagesToAdd()
		: base("CagesToAdd")
	{
	}
}

public abstract class ItemsToAddAfterLevel<T>
{
	private readonly List<T> _itemsToAdd;

	private readonly string _key;

	public int Count
	{
		get
		{
			return _itemsToAdd.Count;
		}
	}

	protected ItemsToAddAfterLevel(string key)
	{
		_key = key;
		string saved = PlayerPrefs.GetString(key);
		// A missing or empty saved string, or one that decodes to null, gives an empty list.
		_itemsToAdd = (string.IsNullOrEmpty(saved) ? null : Tiny.Json.Decode<List<T>>(saved)) ?? new List<T>();
	}

	public void Add(T itemToAdd)
	{
		_itemsToAdd.Add(itemToAdd);
		Save();
	}

	public void Clear()
	{
		_itemsToAdd.Clear();
		Save();
	}

	public bool Contains(T item)
	{
		return _itemsToAdd.Contains(item);
	}

	private void Save()
	{
		string value = Tiny.Json.Encode(_itemsToAdd, false);
		PlayerPrefs.SetString(_key, value);
	}

	public List<T> GetListValues()
	{
		return new List<T>(_itemsToAdd);
	}
}
