/*
 * Tracks the current level's optional missions (kill count, rescue count and finishing undamaged)
 * and stores each completed one as a per-level flag in PlayerPrefs. A singleton found lazily in
 * the scene initializes once. It takes the mission from LevelSettings, counts targets present in
 * the scene and loads earlier results. Static methods increment progress and raise EnemyKilled or
 * PrisonerSaved, and static queries combine saved flags with live counts. When
 * CollectablesManagerForLevelEnd requests a save, newly completed missions are written, queued as
 * medals and logged to Amplitude.
 */
using System.Linq;
using UnityEngine;

public class UserMissionManager : MonoBehaviour {
    public static event System.Action EnemyKilled;
    public static event System.Action PrisonerSaved;

    public UserMission currentMission;

    #region Counters

    bool _isInited;

    #region Instant counting
    /// <summary>
    /// The InstantlyCompleted flags hold results loaded from PlayerPrefs at Init, not progress made
    /// in this run.
    /// </summary>
    bool _isMonkeyKillingInstantlyCompleted;
    int _totalMonkeyKilledForCurrentMission;
    int _monkeysNumberToKill;

    bool _isDragonResqueingInstantlyCompleted;
    int _totalResquestNumberMadeForCurrentMission;
    int _resquesNumberToMake;

    public bool levelFinished;
    #endregion

    #region Time to count

    bool _isPlayerUndamagedInstantlyCompleted;
    public bool isPlayerUndamaged = true;

    #endregion

    #endregion

    private static UserMissionManager _instance;
    private string _levelName;

    public static UserMission CurrentMission
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("MissionManager INSTANCE null!! while in current mission request");
                return null;
            }
            if (instance.currentMission == null)
            {
                Debug.Log("MissionManager instance.CURRENTMISSION null!! while in current mission request");
                return null;
            }
            return instance.currentMission;
        }
    }

    public static bool IsKillsCounterActive
    {
        get
        {
            // UserMission converts to bool as a Unity object, so these are false without a
            // mission, and each missing case logs through CurrentMission.
            return CurrentMission && CurrentMission.countMonkeyKills;
        }
    }
    public static bool IsResqueActive
    {
        get
        {
            return CurrentMission && CurrentMission.countResques;
        }
    }
    public static bool IsUndamagedActive
    {
        get
        {
            return CurrentMission && CurrentMission.countUndamaged;
        }
    }

    /// <summary>
    /// These reads go through instance without a check, so they require a UserMissionManager in the
    /// scene.
    /// </summary>
    public static bool IsLevelFinished { get { return instance.levelFinished; } }

    /// <summary>
    /// The setter skips the write when no manager is found.
    /// </summary>
    public static bool IsPlayerUndamaged
    {
        get
        {
            return instance.isPlayerUndamaged;
        }
        set
        {
            if (instance)
                instance.isPlayerUndamaged = value;
        }
    }
    public static bool IsUndamagedCompleted
    {
        get
        {
            // True when saved in an earlier run, or when the level has finished with no damage
            // recorded while the undamaged mission is active.
            return instance._isPlayerUndamagedInstantlyCompleted || (instance.levelFinished && instance.isPlayerUndamaged && IsUndamagedActive);
        }
    }

    public static bool IsUndamagedCompletedForThisLevel
    {
        get
        {
            return instance._isPlayerUndamagedInstantlyCompleted;
        }
    }
    /// <summary>
    /// Finding the manager here runs its Init at once, so static calls work even before that
    /// object's Awake. The _isInited guard then keeps Awake from repeating the work.
    /// </summary>
    static UserMissionManager instance {
        get {
            if (!_instance)
            {
                _instance = FindObjectOfType<UserMissionManager>();
                if (!_instance) return null; 
                _instance.Init();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    #region Init
    void Awake () {
        Init();
    }
	
	void OnEnable () {
        LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered += LevelEndHappyAnimationTriggered;
        // Removing the handler before adding it keeps it registered once, even if OnEnable runs
        // again without OnDisable.
        CollectablesManagerForLevelEnd.SaveLevelDataRequest -= SaveMissionCurrentResult;
        CollectablesManagerForLevelEnd.SaveLevelDataRequest += SaveMissionCurrentResult;
    }
    void OnDisable () {
        CollectablesManagerForLevelEnd.SaveLevelDataRequest -= SaveMissionCurrentResult;
        LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered -= LevelEndHappyAnimationTriggered;
	}

    void Init()
    {
        if (_isInited) return;

        // Claims the static slot for this component when the slot is empty or held by another
        // manager.
        if (!instance || instance != this)
            instance = GetComponent<UserMissionManager>();
        if (LevelSettings.Instance.mission != null) {
            currentMission = LevelSettings.Instance.mission;
        }

        if (currentMission == null) return;
        //Preinit 
        if (currentMission.countMonkeyKills)
        {
            // The kill target counts all MonkeyBehaviour objects. Tutorial tower monkeys are
            // subtracted when any exist, otherwise tower-sitting monkeys are added, and
            // ICountedEnemy objects are added in both cases. For example, 10 monkeys with 2
            // tutorial ones and no counted enemies gives 8.
            _monkeysNumberToKill = FindObjectsOfType<MonkeyBehaviour>().Count();

            if (FindObjectsOfType<TutorialMonkeyOnTower>() != null && FindObjectsOfType<TutorialMonkeyOnTower>().Length != 0)
            {
                _monkeysNumberToKill -= FindObjectsOfType<TutorialMonkeyOnTower>().Length;
            }
            else
            {
                _monkeysNumberToKill += FindObjectsOfType<MonkeyThatSitsOnTower>().Length;
            }

            _monkeysNumberToKill += FindObjectsOfType<ICountedEnemy>().Length;
        }
        _totalResquestNumberMadeForCurrentMission = 0;
        if (currentMission.countResques) {
            LevelDragonCageManager ldcm = FindObjectOfType<LevelDragonCageManager>();
            // Without a cage manager the target is 0. Since 0 < 0 is false, an active rescue
            // mission then counts as complete from the start.
            _resquesNumberToMake = ldcm ? ldcm.dragonCages.Count : 0;
        }
        // The scene name prefixes every PlayerPrefs key, so it must be set before
        // LoadCurrentMissionResults reads them.
        _levelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        
        LoadCurrentMissionResults();
        _isInited = true;
    }
    #endregion

    void LevelEndHappyAnimationTriggered()
    {
        levelFinished = true;
    }

    #region Counting methods
    public static void CountMonkeyKilled(AbilityManager.ActiveAbilities abilityKilledBy)
    {
        // The ability argument does not affect counting.
        CommonMonkeyKill();
    }
    static void CommonMonkeyKill()
    {
        // Counting stops for a mission already saved as complete, so EnemyKilled fires only while
        // that mission is still open.
        if (!instance || !IsKillsCounterActive || instance._isMonkeyKillingInstantlyCompleted)
            return;
        instance._totalMonkeyKilledForCurrentMission++;
        if (EnemyKilled != null)
        {
            EnemyKilled();
        }
    }

    public static void CountResquedDragon()
    {
        if (!instance || !IsResqueActive || instance._isDragonResqueingInstantlyCompleted) return;
        instance._totalResquestNumberMadeForCurrentMission++;
        if (PrisonerSaved != null)
        {
            PrisonerSaved();
        }
    }
    #endregion

    public static bool IsMonkeyKillingCompletedForThisLevel { get { return instance._isMonkeyKillingInstantlyCompleted; } }
    public static bool IsMonkeyKillingCompleted()
    {
        // !(killed < target) means killed >= target, so 8 of 8 and 9 of 8 both count as complete.
        return
            instance._isMonkeyKillingInstantlyCompleted ||
            (IsKillsCounterActive && !(instance._totalMonkeyKilledForCurrentMission < instance._monkeysNumberToKill));
    }

    public static bool IsResqueDragonsCompletedForThisLevel { get { return instance._isDragonResqueingInstantlyCompleted; } }
    public static bool IsResqueDragonsCompleted()
    {
        return
            instance._isDragonResqueingInstantlyCompleted ||
            (IsResqueActive && !(instance._totalResquestNumberMadeForCurrentMission < instance._resquesNumberToMake));
    }

    #region Counters for GUI
    public static int GetMonkeysToKillNumber()
    {
        return instance._monkeysNumberToKill;
    }
    public static int GetMonkeysKilledNumber()
    {
        return instance._totalMonkeyKilledForCurrentMission;
    }
    public static int GetResquesNumberToMake()
    {
        return instance._resquesNumberToMake;
    }
    public static int GetResquesNumberMade()
    {
        return instance._totalResquestNumberMadeForCurrentMission;
    }
    #endregion

    #region Data save and loading
    void SaveMissionCurrentResult()
    {
        // Each completed mission is written again. A medal (0 rescue, 1 kill, 2 undamaged) and an
        // analytics event are added only when the mission was not already saved at level load, so
        // replaying a level awards no repeat medals.
        if (IsResqueDragonsCompleted())
        {
            SaveResut("IsResqueDragonsCompleted");
            if (!_isDragonResqueingInstantlyCompleted) {
                CollectedResourcesManager.Instance.medalsToAdd.Add(0);
                Amplitude.Instance.logEvent("MR(" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ")");

            }
        }
        if (IsMonkeyKillingCompleted())
        {
            SaveResut("IsMonkeyKillingCompleted");
            if (!_isMonkeyKillingInstantlyCompleted) {
                CollectedResourcesManager.Instance.medalsToAdd.Add(1);
                Amplitude.Instance.logEvent("MD(" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ")");

            }
        }
        if (IsUndamagedCompleted)
        {
            SaveResut("IsUndamagedCompleted");
            if (!_isPlayerUndamagedInstantlyCompleted) {
                CollectedResourcesManager.Instance.medalsToAdd.Add(2);
                Amplitude.Instance.logEvent("MU(" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ")");

            }
        }
        // PlayerPrefs.Save writes the new keys to disk now rather than on application quit.
        PlayerPrefs.Save();
    }
    void SaveResut(string rule)
    {
        // The key is the level name followed by the rule name, with value 1. For example, scene
        // Level3 with rule IsUndamagedCompleted gives Level3IsUndamagedCompleted.
        PlayerPrefs.SetInt(_levelName + rule, 1);
    }

    void LoadCurrentMissionResults()
    {
        if (LoadResult("IsMonkeyKillingCompleted") == 1)
        {
            _isMonkeyKillingInstantlyCompleted = true;
        }
        if (LoadResult("IsResqueDragonsCompleted") == 1)
        {
            _isDragonResqueingInstantlyCompleted = true;
        }
        if (LoadResult("IsUndamagedCompleted") == 1)
        {
            _isPlayerUndamagedInstantlyCompleted = true;
        }
    }
    int LoadResult (string rule)
    {
        // A missing key reads as 0, so a mission never saved counts as not completed.
        return PlayerPrefs.GetInt(_levelName + rule, 0);
    }
    #endregion
}
