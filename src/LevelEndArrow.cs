/*
 * Tracks, in PlayerPrefs, which levels have already used their free end-of-level arrow, and hides
 * this sprite when the current scene's arrow counts as used. The list is stored as a JSON string
 * under "FreeArrowsWastedList". GetIsArrowWaisted recomputes the cached _isArrowWaisted flag
 * before returning it, and SetArrowWaisted appends a level name at most once. ArrowCollectedEvent
 * later shows or hides the sprite directly.
 */
using System.Collections.Generic;
using Tiny;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEndArrow : MonoBehaviour
{
    /// <summary>
    /// Cached result of the last CheckIfArrowWaisted call; other components read it only through
    /// GetIsArrowWaisted, which refreshes it first.
    /// </summary>
    private bool _isArrowWaisted;

    public bool GetIsArrowWaisted(string levelName)
    {
        CheckIfArrowWaisted(levelName);
        return _isArrowWaisted;
    } 

    public void SetArrowWaisted(string levelName)
    {
        // A null list (nothing decoded) starts a new one, and a name already present is not added
        // again, so the stored list holds no duplicates.
        var levels = GetWaistedArrowsLevelsNamesList();

        if (levels == null)
        {
            levels = new List<string>();
            levels.Add(levelName);
            SetWaistedArrowsLevelsNamesList(levels);
        }
        else if (!levels.Contains(levelName))
        {
            levels.Add(levelName);
            SetWaistedArrowsLevelsNamesList(levels);
        }

        
    }

    private void OnEnable()
    {

        GetIsArrowWaisted(SceneManager.GetActiveScene().name);
        if (_isArrowWaisted)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }

        Collectable.ArrowCollectedEvent -= OnArrowCollected;
        Collectable.ArrowCollectedEvent += OnArrowCollected;
    }

    private void OnDisable()
    {
        Collectable.ArrowCollectedEvent -= OnArrowCollected;
    }

    private void CheckIfArrowWaisted(string levelName)
    {  
        //если стрелка была добавлена в магазине, то нет 
        if (Collectable.ArrowColleceted)
        {
            _isArrowWaisted = false;
            return;   
        }

        // Any other level counts as used without a PlayerPrefs lookup; for example "level_B2.1"
        // gives true unless the arrow was collected.
        if (levelName != "level_A1.1" && levelName != "level_A1.2")
        {
            _isArrowWaisted = true;
            return;
        }

        var levels = GetWaistedArrowsLevelsNamesList();

        // When the name is absent, the flag keeps whatever value it had before, which is false on
        // a fresh component.
        if (levels != null && levels.Count > 0)
        {
            if (levels.Contains(levelName))
            {
                _isArrowWaisted = true;
            }
        }
    }

    //достает список уровней чьи стрелки уже потрачены
    public List<string> GetWaistedArrowsLevelsNamesList()
    {
        var levels = new List<string>();


        // Callers must handle a null result; SetArrowWaisted treats null as an empty list.
        levels = Json.Decode<List<string>>(PlayerPrefs.GetString("FreeArrowsWastedList"));
     
        return levels;
    }

    public void SetWaistedArrowsLevelsNamesList(List<string> levels)
    {
        // The whole list is written back each time, replacing the stored string.
        var levelsItems = Json.Encode(levels, false);

        PlayerPrefs.SetString("FreeArrowsWastedList", levelsItems);
    }

    private void OnArrowCollected(bool isCollected)
    {
        GetComponent<SpriteRenderer>().enabled = isCollected;
    }
}
