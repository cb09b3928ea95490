/*
 * Drives the in-level UI: the HUD, pause, revive, mission info and end panels. It listens to
 * static game events while enabled. A character death either restarts the level or shows revive or
 * defeat panels after the death animation. ShowPanel pauses the time scale and HidePanel unpauses
 * it once the panel is inactive. Scene loads start in the background but only activate when the
 * transition's out animation finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameMenuBehavior : MonoBehaviour
{
    public GameObject startBoostersPanel;

    public GameObject hudPanel;

    public GameObject pausePanel;

    public GameObject revivePanel;

    public GameObject missionInfoPanel;

    public GameObject positiveLevelEnd;

    public GameObject negativeLevelEnd;

    public GameObject totalCoins;

    public GameObject joystick;

    public GameObject abilityButton;

    public GameObject pauseButton;

    public Button tapControl;

    public Transition transition;

    public static event Action StartFlyCallback;

    public static event Action<bool> Paused;

    public static event Action<int> OnHUDIsEnabled;

    public static event Action LevelRestartBeforeLevelEnd;

    private AsyncOperation _operation = null;

    /// <summary>
    /// Deaths in this scene, used to choose between revive offers and the defeat panel.
    /// </summary>
    private int _characterDeathCount;

    private bool _restartOnCharaterDie;

    /// <summary>
    /// Write-only. When true, any death reloads the scene instead of offering a revive.
    /// </summary>
    public bool RestartOnCharaterDie
    {
        set { _restartOnCharaterDie = value; }
    }

    [HideInInspector] public bool isBonusSurviveLevel;

    private bool _restartLevelStarted = false;

    private bool _backToLevelSelectStarted = false;

    private void Awake()
    {
        if (abilityButton)
        {
            abilityButton.SetActive(false);
        }

        // Points the canvas at the main camera so it renders in camera space.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    private void OnEnable()
    {
        tapControl.onClick.AddListener(CheckTap);

        CharacterStartState.OnStartStateFinished += OnStartStateFinished;
        Character.OnCharacterDead += OnCharacterDead;
        LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered += LevelEndTriggerAnimation_LevelEndHappyAnimationTriggered;
        RotateGameObject.OnRotateObjectBoom += ShowPositiveLevelEnd;
        RevivePanelUI.OnCharacterRevived += CloseRevive;
        Transition.OnTransitionOutFinshed += OnTransitionOutFinshed;
    }

    private void OnDisable()
    {
        tapControl.onClick.RemoveListener(CheckTap);
        
        CharacterStartState.OnStartStateFinished -= OnStartStateFinished;
        Character.OnCharacterDead -= OnCharacterDead;
        LevelEndTriggerAnimation.LevelEndHappyAnimationTriggered -= LevelEndTriggerAnimation_LevelEndHappyAnimationTriggered;
        RotateGameObject.OnRotateObjectBoom -= ShowPositiveLevelEnd;
        RevivePanelUI.OnCharacterRevived -= CloseRevive;
        Transition.OnTransitionOutFinshed -= OnTransitionOutFinshed;
    }

    void Start()
    {
        if (totalCoins && startBoostersPanel)
        {
            // The coin total stays hidden while the start boosters panel is open.
            totalCoins.gameObject.SetActive(!startBoostersPanel.activeSelf);
        }
    }

    private void OnStartStateFinished()
    {

    }

    private void LevelEndTriggerAnimation_LevelEndHappyAnimationTriggered()
    {
        hudPanel.SetActive(false);
    }

    public void ShowPausePanel(bool val)
    {
        pauseButton.SetActive(!val);
        Paused?.Invoke(val);
        if (val)
        {
            LevelCanvasSounds.Instance.PlayButtonSound();
            ShowPanel(pausePanel);
        }
        else
        { 
            LevelCanvasSounds.Instance.PlayCloseButtonSound();
            HidePanel(pausePanel);
        }
    }

    public void CheckTap()
    {
        StartFlyCallback?.Invoke();
        // Hides the tap control after its first tap, so the start-fly event fires only once.
        tapControl.gameObject.SetActive(false);
    }

    public void RestartLevel(bool isRestartBeforeLevelEnd = true)
    {
        // The reload itself is guarded against repeats, but the restart event and the analytics
        // log still run on every call.
        RestartLevelProcess();
        if (isRestartBeforeLevelEnd)
        {
            LevelRestartBeforeLevelEnd?.Invoke();
        }
        Amplitude.Instance.logEvent("Restart(" + SceneManager.GetActiveScene().name + ")");
    }
    
    private void RestartLevelProcess()
    {
        if (_restartLevelStarted)
        {
            return;
        }

        _restartLevelStarted = true;
        LevelCanvasSounds.Instance.PlayButtonSound();
        LoadLevel(SceneManager.GetActiveScene().name);
        // Adds this run's collected coins and gems to the totals. The new scene does not activate
        // until the transition finishes, so this runs before the switch.
        CollectedResourcesManager.Instance.CoinsCount += Collectable.CoinsColleceted;
        CollectedResourcesManager.Instance.GemsCount += Collectable.GemsCollected;
    }

    public void BackToLevelSelect()
    {
        if (_backToLevelSelectStarted)
        {
            return;
        }

        _backToLevelSelectStarted = true;
        LevelCanvasSounds.Instance.PlayButtonSound();

        // Bonus survive levels return to the chest portal menu instead of the level selector.
        if (isBonusSurviveLevel)
        {
            LoadLevel("ChestPortalMenu");
        }
        else
        {
            LoadLevel("LevelSelector");
        }
    }

    public void LoadLevel(string levelName)
    {
        transition.OutAnimation();
        // The load starts in parallel with the out animation; OnTransitionOutFinshed activates the
        // scene.
        StartCoroutine(LoadAsync(levelName));
    }

    private void CloseRevive(int hearts)
    {
        // With hearts left the HUD returns and the heart count is broadcast. Otherwise the defeat
        // panel follows after 0.35 seconds. Neither branch restores the time scale through
        // HidePanel.
        if (hearts > 0)
        {
            HidePanel(revivePanel, false);
            hudPanel.SetActive(true);
            OnHUDIsEnabled?.Invoke(hearts);
        }
        else
        {
            HidePanel(revivePanel, false);
            StartCoroutine(ShowAfterSeconds(0.35f));
        }
    }

    public void StartPlay()
    {
        startBoostersPanel.SetActive(false);
        hudPanel.SetActive(true);
        totalCoins.gameObject.SetActive(true);
    }

    private void StartRevive()
    {
        RevivePanelUI reviveUI = revivePanel.GetComponent<RevivePanelUI>();
        // The ads revive is offered only while the count is below 2, so only after the first
        // death. On the second death it is hidden and the hard revive button is moved to x = 0.
        reviveUI.adsReviveButton.gameObject.SetActive(_characterDeathCount < 2);
        if (!reviveUI.adsReviveButton.gameObject.activeSelf)
        {
            reviveUI.hardReviveButton.anchoredPosition = new Vector2(0, reviveUI.hardReviveButton.anchoredPosition.y);
        }
        ShowPanel(revivePanel, false);
    }

    private void StartNegativeLevelEnd()
    {
        ShowPanel(negativeLevelEnd, true, LevelCanvasSounds.Instance.PlaySadLevelEndSound);
    }
    
    private IEnumerator ShowAfterSeconds (float time)
    {
        // Uses real time so the wait still ends while the time scale is paused.
        float startTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < startTime + time)
        {
            yield return null;
        }
        StartNegativeLevelEnd();
    }

    private void StartPositiveLevelEnd()
    {
        ShowPanel(positiveLevelEnd, true, null);
    }

    private void ShowPositiveLevelEnd(ResourceToAdd resource, int valueToAdd, Vector3 targetPosition)
    {
        PositiveLevelEndUI endPanel = positiveLevelEnd.GetComponent<PositiveLevelEndUI>();

        Vector3 uiPosition = Camera.main.WorldToViewportPoint(targetPosition);

        endPanel.resource = resource;
        endPanel.resourceQuantity = valueToAdd;
        endPanel.resourceQuantityText.text = valueToAdd.ToString();

        // Viewport coordinates run from 0 to 1 and are scaled by the panel size. For example,
        // viewport (0.5, 0.25) on a 1080 by 1920 panel places the loot at (540, 480).
        endPanel.lootParent.anchoredPosition = new Vector2(endPanel.rectTransform().rect.width * uiPosition.x,
            endPanel.rectTransform().rect.height * uiPosition.y);
        // Any resource other than coins gets the gem sprite and gem target.
        bool isCoin = resource == ResourceToAdd.COINS;
        for (int i = 0; i < endPanel.targetImages.Length; i++)
        {
            endPanel.targetImages[i].sprite = isCoin ? endPanel.coinsSprite : endPanel.gemsSprite;
            ResourceRandomPathMoveUI randomPath = endPanel.targetImages[i].GetComponent<ResourceRandomPathMoveUI>();
            randomPath.nextPos = isCoin ? endPanel.coinsTargetPos : endPanel.gemsTargetPos;
        }
        StartPositiveLevelEnd();
    }

    private void OnCharacterDead()
    {
        _characterDeathCount ++;
        hudPanel.SetActive(false);

        if (_restartOnCharaterDie)
        {
            // Resets the time scale before reloading, so the new scene does not start paused or
            // slowed.
            TimeManager.RefreshTimeScale();
            RestartLevelProcess();
            Amplitude.Instance.logEvent("Revive " + AnalyticsKeysAndNames.GetSceneName(SceneManager.GetActiveScene(), true));
        }
        else
        {
            // After the death count was increased, counts 1 and 2 show the revive panel and 3 or
            // more show defeat.
            if (_characterDeathCount < 3)
            {
                StartCoroutine(StartWindowAfterDeath(StartRevive));
            }
            else 
            {
                StartCoroutine(StartWindowAfterDeath(StartNegativeLevelEnd));
            }
        }    
    }
    

    private IEnumerator StartWindowAfterDeath(Action calledFunction)
    {
        float counter = 0;
        // Waits the revive animation length plus 0.3 seconds in unscaled time, so it works while
        // paused.
        while (counter < Character.reviveAnimationsDuration + 0.3)
        {
            yield return null;
            counter += Time.unscaledDeltaTime;
        }

        calledFunction.Invoke();
    }

    public void ShowMissionInfo(MissionObjectUI missionUI)
    {
        missionInfoPanel.GetComponent<InfoPanelUI>().missionInfo.text = missionUI.missionInfo;
        ShowPanel(missionInfoPanel);
    }

    public void HidePanel(GameObject panel, bool returnTimeScale = true)
    {
        LevelCanvasSounds.Instance.PlayModalCloseSound();

        Animator animator = panel.GetComponent<Animator>();
        if (animator != null)
        {
            // With an animator the panel plays its out animation instead of being deactivated
            // here.
            animator.Play("modal_out");
        }
        else
        {
            panel.SetActive(false);
        }

        if (returnTimeScale)
        {
            StartCoroutine(ReturnTimeScale(panel));
        }
    }

    private IEnumerator ReturnTimeScale(GameObject panel)
    {
        // The unpause waits until the panel is inactive, so time stays frozen during the out
        // animation.
        while (panel.activeSelf)
        {
            yield return null;
        }

        TimeManager.UnPauseTimeScale();
    }

    public void ShowPanel(GameObject panel, bool isMakePause = true, Action playSoundFunction = null)
    {
        if (playSoundFunction == null)
        {
            LevelCanvasSounds.Instance.PlayModalSound();
        }
        else
        {
            playSoundFunction();
        }

        // The positive level end panel never pauses the game, whatever isMakePause says.
        if (panel != positiveLevelEnd && isMakePause)
        {
            TimeManager.PauseTimeScale();
        }
        panel.SetActive(true);
        Animator animator = panel.GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("modal_in");
        }
    }

    IEnumerator LoadAsync (string levelName)
    {
        _operation = SceneManager.LoadSceneAsync(levelName);
        // Holds the loaded scene back from activating; the load waits until OnTransitionOutFinshed
        // allows it.
        _operation.allowSceneActivation = false;

        yield return _operation;
    }

    private void OnTransitionOutFinshed()
    {
        TimeManager.RefreshTimeScale();
        // Expects LoadLevel to have run first; _operation stays null until a load starts.
        _operation.allowSceneActivation = true;
    }
}
