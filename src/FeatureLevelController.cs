/*
 * Runs the scripted feature tutorial level as a chain of callbacks. On load it restores the saved
 * coin and gem totals. After a short delay it flies the ads dragon to the first bubble. Later
 * calls freeze the camera and fly the dragon to the second bubble, where free boosters are
 * offered. Once all boosters are bought a tutorial sketch opens, and its Closed event shows the
 * destroy-all modal, which the ring-of-fire button completes. Closing that modal restores the
 * saved camera speed and lets the character move on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FeatureLevelController : MonoBehaviour
{
    public BubbleHintController satillitesHint;
    
    public GameObject shieldPickup;
    
    public GameObject flyingAdsDragon;

    public TutorialModalWithCheckBox destroyAllModal;

    public MonkeyBehaviour[] MonkeysToDestroyInMission;
    
    public FlyingAdsDragonFeatureLevel flyingAdsDragonFeatureLevel;

    public TutorialFeatureBubble[] bubbles;

    public BoosterManagerUI boosterManagerUi;

    public BoosterDragonInfoUi fireBoosterDragonInfoUi;

    public GameObject stoppingWallForBoosterTutor;

    public Transform characterPositionPointForBoosterTutorial;

    [SerializeField] private bool skipBoostersTutorial;

    [SerializeField] private GameObject[] tapZones;

    [SerializeField] private GameObject dragonBoosters;

    [SerializeField] private RectTransform featureLevelEndPanel;

    [SerializeField] private GameMenuBehavior gameMenu;

    [SerializeField] private TutorialScetch tutorials;

    [SerializeField] private BubbleHintController[] hints = null;

    /// <summary>
    /// Counts down once per booster dragon arrival. The animator is only enabled when it reaches
    /// exactly zero.
    /// </summary>
    private int dragonsAppear = 2;

    private Animator animator;

    /// <summary>
    /// Camera speed saved by ShowBoosterTutor and put back when the destroy-all modal closes. If
    /// ShowBoosterTutor never ran, it restores 0.
    /// </summary>
    private float _prevCamSpeed;

    private bool _fireBoosterSelected = false;

    private void Awake()
    {
        // Runs first so the coin and gem totals are fixed to the tutorial's starting values before
        // anything else reads them.
        CheckMoney();
        animator = GetComponent<Animator>();
        // Stays off until both booster dragons have appeared; see OnBoosterDragonAppear.
        animator.enabled = false;
        flyingAdsDragon.SetActive(false);
        if (gameMenu)
        {
            gameMenu.RestartOnCharaterDie = true;
        }
        
        SetMonkeysInDestroyMissionInvincibe(true);

        for (int i = 0; i < bubbles.Length; i++)
            bubbles[i].gameObject.SetActive(false);

        dragonBoosters.SetActive(true);
        // Tap zones stay hidden until CompleteBoosterTutorial turns them on.
        for (int i = 0; i < tapZones.Length; i++)
        {
            tapZones[i].SetActive(false);
        }
    }

    private void OnEnable()
    {
        tutorials.Closed += OnStartStateFinished;
        // Removing before adding keeps a single subscription if the component is enabled more than
        // once.
        FeatureLevelCutScene.CutSceneFinished -= OnCutSceneEnded;
        FeatureLevelCutScene.CutSceneFinished += OnCutSceneEnded;
    }

    private void OnDisable()
    {
        // This listener is only added in OnStartStateFinished, so it is removed here in case the
        // button was never pressed.
        RingOfFireBooster.ButtonClick -= RingOfFireBoosterActivated;
        tutorials.Closed -= OnStartStateFinished;
        FeatureLevelCutScene.CutSceneFinished -= OnCutSceneEnded;
    }

    public void OnBlueDragonFlyComplete(int state)
    {
        // The state value indexes the hints array; out-of-range states show nothing.
        if (hints != null && hints.Length > state)
        {
            hints[state].ShowBubble();
        }
    }

    public void OnBoosterDragonAppear()
    {
        // With the starting value 2, the second call enables the animator and hides the ads
        // dragon. A third call drops the count to -1 and does nothing.
        dragonsAppear--;
        if (dragonsAppear == 0)
        {
            animator.enabled = true;
            flyingAdsDragon.SetActive(false );
        }
    }

    public void CompleteBoosterTutorial()
    {
        for (int i = 0; i < tapZones.Length; i++)
        {
            tapZones[i].SetActive(true);
        }
    }
    
    public void FireBoosterSelected(bool value)
    {
        _fireBoosterSelected = value;
    }

    public void FeatureLevelComplete()
    {
        // Stores the completion flag and writes it to disk at once; then clears the cages queued
        // to be added.
        PlayerPrefs.SetInt("TutorFeatureLevelComplete", 1);
        PlayerPrefs.Save();
        CollectedResourcesManager.Instance.cagesToAdd.Clear();
    }

    public void ShowBoosterTutor()
    {
        ShowAdsDragonOnBoosterBuyTutor();
        LevelCamera levelCamera = FindObjectOfType<LevelCamera>();
        // Saves the real speed before zeroing it, so TutorialSketchOnClosedProceedMove can resume
        // at the same pace.
        _prevCamSpeed = levelCamera.GetTrueCameraSpeed();
        levelCamera.CurrentCameraSpeed = 0;
    }

    private void ShowTutorialBoosterSketch()
    {
        tutorials.gameObject.SetActive(true);
        // Opens the booster sketch at state 7; its Closed event leads to OnStartStateFinished.
        tutorials.ChangeState(7);
    }

    public void FeatureTutorialLevelEnd()
    {
        // Unsubscribes itself so a later cut scene end does not show the end panel again.
        FeatureLevelCutScene.CutSceneFinished -= FeatureTutorialLevelEnd;
        if (featureLevelEndPanel == null)
        {
            return;
        }

        if (gameMenu != null)
        {
            gameMenu.ShowPanel(featureLevelEndPanel.gameObject, false);
            LevelCanvasSounds.Instance.PlaySadLevelEndSound();
        }
    }

    private void OnStartStateFinished()
    {
        tutorials.gameObject.SetActive(false);
        // Subscribes to the modal's Closed event, which resumes the level, and to the ring-of-fire
        // button, which completes the modal.
        destroyAllModal.gameObject.SetActive(true);
        destroyAllModal.Closed += TutorialSketchOnClosedProceedMove;
        
        RingOfFireBooster.ButtonClick += RingOfFireBoosterActivated;
        
        SetMonkeysInDestroyMissionInvincibe(false);
        
        CheckIfNewFireWaveMatesNeeded();
    }

    private void RingOfFireBoosterActivated()
    {
        // A one-shot handler: the first button press removes it, then finishes the modal.
        RingOfFireBooster.ButtonClick -= RingOfFireBoosterActivated;
        destroyAllModal.ModalDone();
    }

    private void TutorialSketchOnClosedProceedMove()
    {
        // Also one-shot. It puts back the camera speed saved in ShowBoosterTutor, resumes the
        // character and removes the wall that held it for the tutorial.
        destroyAllModal.Closed -= TutorialSketchOnClosedProceedMove;
        LevelCamera levelCamera = FindObjectOfType<LevelCamera>();
        levelCamera.CurrentCameraSpeed = _prevCamSpeed;
        Character.ProceedMove();
        stoppingWallForBoosterTutor.SetActive(false);
    }

    public void SetNewBlackHole(GameObject newBlackHole)
    {
        if (satillitesHint && newBlackHole)
        {
            satillitesHint.blackHoleObject = newBlackHole;
        }
    }

    private void SetAbilitiesToNewLevel(int lvl)
    {
        // Writes the same level to all eight master ability keys.
        PlayerPrefs.SetInt(CageType.MASTER_FIREBALL_DURATION.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_FIREBALL_QUICKFIRE.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_ELECTRO_DURATION.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_ELECTRO_POWER.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_ICE_ADDITIONAL_DIRECTION.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_ICE_DURATION.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_STONE_ADDITIONAL_CIRCLE.ToString(), lvl);
        PlayerPrefs.SetInt(CageType.MASTER_STONE_DURATION.ToString(), lvl);
    }

    private void OnCutSceneEnded()
    {
        // Fires once: it unsubscribes before showing the shield pickup.
        FeatureLevelCutScene.CutSceneFinished -= OnCutSceneEnded;
        shieldPickup.SetActive(true);
    }

    public void SetSadLevelEndLanding()
    {
        // This local variable targets the character's animator, not the one on this object.
        Animator animator = Character.Instance.animationController.GetComponent<Animator>();
        animator.SetBool("SadLevelEndStandAfterLanding", true);
        animator.SetBool("Sad", true);
    }
    
    private void SetMonkeysInDestroyMissionInvincibe(bool isInvincible)
    {
        for (int i = 0; i < MonkeysToDestroyInMission.Length; i++)
        {
            if (MonkeysToDestroyInMission[i])
            {
            }
        }
    }

    private void CheckIfNewFireWaveMatesNeeded()
    {
        // Tops fire-wave charges up to 3 and activates one companion dragon per missing charge.
        // For example, 1 charge gives count 2, so charges become 3 and two dragons are activated.
        if (BoosterManager.Instance.FireWaveCharges < 3)
        {
            int count = 3 - BoosterManager.Instance.FireWaveCharges;
            BoosterManager.Instance.FireWaveCharges = 3;
            for (int i = 0; i < count; i++)
            {
                Companions.ActivateNewDragon();
            }
        }
    }

    private void CheckMoney()
    {
        int coinsVal = CollectedResourcesManager.Instance.CoinsCount;
        CheckAndRestoreValueOfKey("TutorFeatureLevelCoinsOnStart", ref coinsVal);
        CollectedResourcesManager.Instance.CoinsCount = coinsVal;

        int gemsVal = CollectedResourcesManager.Instance.GemsCount;
        CheckAndRestoreValueOfKey("TutorFeatureLevelGemsOnStart", ref gemsVal);
        CollectedResourcesManager.Instance.GemsCount = gemsVal;
    }

    /// <summary>
    /// The first run, with nothing stored (0), saves the current value as the tutorial's start
    /// value. Later runs overwrite the value with the stored one. For example, coins 150 are saved
    /// on the first run; a replay with 20 coins is reset to 150. A stored 0 is treated as unset and
    /// is written again.
    /// </summary>
    private void CheckAndRestoreValueOfKey(string key, ref int value)
    {
        if (PlayerPrefs.GetInt(key, 0) > 0)
        {
            value = PlayerPrefs.GetInt(key, 0);
        }
        else
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    //**************************batch Tutor    
    private void Start()
    {
        // A 0.1 second delay before the first dragon flight. Invoke looks the method up by its
        // string name, so renaming OnStart breaks it.
        Invoke("OnStart", 0.1f);
    }

    private void OnStart()
    {
        flyingAdsDragonFeatureLevel.MoveToPoint(bubbles[0].targetPointForFyingAdsDragon, OnStartFlyOutOfAdsDragonComplete);
    }

    private void OnStartFlyOutOfAdsDragonComplete()
    {
        bubbles[0].gameObject.SetActive(true);
    }


    public void OnCharacterFlyUp()
    {
        bubbles[0].Hide();
        flyingAdsDragonFeatureLevel.gameObject.SetActive(false);
    }

    
    
    public void SetCharacterForBoosterTutor()
    {
        Character.StopMove();
        Vector3 targetPos = characterPositionPointForBoosterTutorial.position;
        // Keeps the character's own z and takes x and y from the marker, then tweens there over
        // 1.2 seconds.
        targetPos = new Vector3(targetPos.x, targetPos.y, Character.Instance.transform.position.z);
        Character.Instance.transform.DOMove(targetPos, 1.2f);
    }
    
    
    public void ShowAdsDragonOnBoosterBuyTutor()
    {
        // The dragon is first placed below the screen and then activated, so it flies in from
        // off-screen toward the second bubble.
        flyingAdsDragonFeatureLevel.SetDragonUnderScreen();
        flyingAdsDragonFeatureLevel.gameObject.SetActive(true);
        flyingAdsDragonFeatureLevel.MoveToPoint(bubbles[1].targetPointForFyingAdsDragon, OnBoosterTutorFlyOutOfAdsDragonComplete);
    }

    private void OnBoosterTutorFlyOutOfAdsDragonComplete()
    {
        bubbles[1].gameObject.SetActive(true);
        // The booster UI is set to free with the fire booster preselected before it is activated.
        boosterManagerUi.activateFireBoosterFromStart = true;
        boosterManagerUi.makeBoostersFree = true;
        boosterManagerUi.gameObject.SetActive(true);
        fireBoosterDragonInfoUi.gameObject.SetActive(true);
        fireBoosterDragonInfoUi.clickableButton.interactable = true;
    }
    
    public void OnAllBoosterBought()
    {
        bubbles[1].Hide();
        boosterManagerUi.gameObject.SetActive(false);
        flyingAdsDragonFeatureLevel.gameObject.SetActive(false);
        ShowTutorialBoosterSketch();
    }
}
