/*
 * Drives the bonus level's three key timers. On Start it reads from PlayerPrefs how many keys this
 * scene already awarded, shows only the timers for the remaining keys, and enlarges the key panel
 * at a start point. The game menu's start-fly callback tweens the panel back to its corner. When
 * the character flies up, each visible timer runs in turn, filling its image over its time, then
 * adds a key and saves progress. Once the saved count reaches three, time is paused and the
 * positive end screen is shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class BonusLevelController : MonoBehaviour
{
    public KeyAppearTimerSettings firstKeySettings;
    public KeyAppearTimerSettings secondKeySettings;
    public KeyAppearTimerSettings thirdKeySettings;

    KeyAppearTimerSettings[] _settingsArray;

    public RectTransform keysParent;
    public RectTransform startPointForKeys;

    public GameObject positiveLevelEnd;

    int _keysCollectedLastTime;
    int KeysCollectedLastTime {
        get { return _keysCollectedLastTime; }
        // The setter writes only to a per-scene PlayerPrefs key; the getter returns the value
        // cached in Start.
        set{ PlayerPrefs.SetInt("KeysCollectedInLevel" + SceneManager.GetActiveScene().name, value); }
    } 

    Vector3 _prevKeyPosition;

    void Start()
    {
        _keysCollectedLastTime = PlayerPrefs.GetInt("KeysCollectedInLevel" + SceneManager.GetActiveScene().name);

        _settingsArray = new KeyAppearTimerSettings[] { firstKeySettings, secondKeySettings, thirdKeySettings };
        for (int i = 0; i < _settingsArray.Length; i++)
        {
            _settingsArray[i].SwitchOnOffObject(false);
            _settingsArray[i].SetFillAmount(0);
        }

        CheckAndSwitchOnKeys();
        StartPositioningForKeys();
    }

    void OnEnable()
    {
        // Removing first keeps a re-enable from subscribing the handler twice.
        Character.CharacterFlyedUp -= Character_CharacterFlyedUp;
        Character.CharacterFlyedUp += Character_CharacterFlyedUp;
        GameMenuBehavior.StartFlyCallback += StartFlyCallback;
		FindObjectOfType<GameMenuBehavior> ().isBonusSurviveLevel = true;
    }

    void OnDisable()
    {
        Character.CharacterFlyedUp -= Character_CharacterFlyedUp;
        GameMenuBehavior.StartFlyCallback -= StartFlyCallback;
    }

    void Character_CharacterFlyedUp()
    {
        StartCoroutine(TotalTimerCounter());
    }

    void StartFlyCallback()
    {
        PlaceKeysInCornerOnCharacterFyUp();
    }
    void CheckAndSwitchOnKeys()
    {
        for (int i = 0; i < _settingsArray.Length; i++)
        {
            // With 1 key collected earlier, timers 1 and 2 are shown and timer 0 stays hidden.
            if(i+1 > KeysCollectedLastTime)
                _settingsArray[i].SwitchOnOffObject(true);
        }
    }

    IEnumerator TotalTimerCounter()
    {
        int i = 0;

        while (i < _settingsArray.Length)
        {
            if (_settingsArray[i].IsActive)
            {
                // Timers run one after another; hidden ones are skipped.
                yield return StartCoroutine(TimerCounter(_settingsArray[i]));
                CollectedResourcesManager.Instance.keysToAdd++;
                KeysCollectedLastTime = i+1;
            }

            // Reads the saved count, which the setter just updated, rather than the cached field.
            if(PlayerPrefs.GetInt("KeysCollectedInLevel" + SceneManager.GetActiveScene().name) >= _settingsArray.Length)
            {
                StartPositiveLevelEnd();
            }
            
            i++;
        }
    }
    
    IEnumerator TimerCounter(KeyAppearTimerSettings timerSettings)
    {
        float count = 0;
        // times is indexed by the cached collected count, so each timer's times array must cover
        // that index.
        while (count / timerSettings.times[KeysCollectedLastTime] < 1)
        {
            yield return null;
            count += Time.deltaTime;
            timerSettings.SetFillAmount(count / timerSettings.times[KeysCollectedLastTime]);
        }

        timerSettings.progressImage.GetComponent<Animator>().enabled = true;
        Amplitude.Instance.logEvent("keyCollected");
    }


    

    void StartPositioningForKeys()
    {
        _prevKeyPosition = keysParent.localPosition;

        // The saved local position is restored later, at scale one, by
        // PlaceKeysInCornerOnCharacterFyUp.
        keysParent.localScale = Vector3.one * 3;
        keysParent.position = startPointForKeys.position;
    }

    void PlaceKeysInCornerOnCharacterFyUp()
    {
        keysParent.DOLocalMove(_prevKeyPosition, 1.2f).OnComplete(OnKeysPlaced);
        keysParent.scaleTo(1f, Vector3.one);
    }

    void OnKeysPlaced()
    {

    }

    void StartPositiveLevelEnd()
    {
        TimeManager.PauseTimeScale();
        positiveLevelEnd.SetActive(true);
    }
}

[System.Serializable]
public class KeyAppearTimerSettings
{
    public float[] times;
    public GameObject timerObjects;
    public Image progressImage;

    public void SwitchOnOffObject(bool isOn)
    {
        timerObjects.SetActive(isOn);
    }

    public void SetFillAmount(float amount)
    {
        progressImage.fillAmount = amount;
    }

    /// <summary>
    /// A timer counts as active when its object is shown, as set by CheckAndSwitchOnKeys.
    /// </summary>
    public bool IsActive { get { return timerObjects.activeSelf; } }
}
