/*
 * Runs the map screen: it reveals unlocked chapters and levels, switches between the hill and the
 * level selector, zooms the scroll content onto chapter gates and back, and starts loading the
 * chosen level. Awake activates the gates of each unlocked chapter and shows the buttons of its
 * unlocked levels; the ChapterUnlocked handler does the same later for a chapter unlocked while
 * the screen is open. Choosing a level stores it in _selectedLvl, and Play copies its data into
 * LevelSettings before loading the scene. Zooming in records _startZoomPos, and zooming out
 * returns the content there. The static events let other components react to each of these steps.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class MainMenuBehavior : MonoBehaviour
{
    public UnityEvent OnGatesScaleOutComplete;
    [SerializeField] private bool TestChaptersMode;
    public GameObject levelSelectorPanel;
    public GameObject homeHillPanel;
    public GameObject scrollView;
    public GameObject backButton;
    public GameObject homeButton;
    public GameObject missionPanel;
    public GameObject missionInfo;
    public GameObject tutorialPanel;
    public GameObject boosterPanel;
    public GameObject gatesTutorialFinger;
    public ChapterInfo[] chaptersInfo;
    public LevelUIButton firstLevel;
    public LevelUIButton secondLevel;
    private LevelUIButton _selectedLvl;
    public Transition transition;
    private AsyncOperation _operation;
    private CanvasScaler _canvasScaler;
    /// <summary>
    /// Written by StartZoomIn and read by StartZoomOut, so a zoom-out returns the content to where
    /// the last zoom-in began; before any zoom-in it is zero.
    /// </summary>
    private Vector3 _startZoomPos = Vector3.zero;
    /// <summary>
    /// Once set, Play returns early on every later call; nothing in this class clears it, so a
    /// double tap or a booster unlock during loading cannot start a second load.
    /// </summary>
    private bool _playButtonPressed;
    /// <summary>
    /// Same one-way guard for LoadLevelByName, so only the first scene load request is started.
    /// </summary>
    private bool _loadingLevel;

    public static event Action OnHideTutorial;
    public static event Action<LevelUIButton> OnLevelSelected;
    public static event Action OnGatesScaleIn;
    public static event Action OnGatesScaleOut;
    public static event Action OnMountainOpened;
    public static event Action OnLevelSelectorOpened;

    public bool IsTutorialWatched
    {
        // The key is written as 1 by CloseTutorialWindow; a missing key defaults to 0 and reads as
        // not watched.
        get { return PlayerPrefs.GetInt("LevelSelectorTutorial", 0) == 1; }
    }
    [SerializeField]
    public LevelUIButton SelectedLvl
    {
        get { return _selectedLvl; }
        set { _selectedLvl = value; }
    }

    private void Awake()
    {
        TimeManager.RefreshTimeScale();
        // Test mode unlocks test content before the chapter loop below, so that loop already sees
        // it unlocked.
        if (TestChaptersMode)
        {
            LevelsManager.Instance.TestUnlockLevel(1, 1,
                1000);
        }
        // Each fog gets its chapter UI's index plus one, e.g. chapterIndex 0 gives fog index 1.
        InitFogWithChapterIndex();
        _canvasScaler = GetComponent<CanvasScaler>();
        // Chapter numbers passed to IsChapterUnlocked are 1-based (i + 1), while chaptersInfo is
        // 0-based; chaptersInfo needs at least ChaptersManager.chapters entries or this indexing
        // throws.
        for (var i = 0; i < ChaptersManager.chapters; i++)
        {
            // In test mode the first chapter is always revealed, even if it is locked.
            if (ChaptersManager.Instance.IsChapterUnlocked(i + 1) || (TestChaptersMode && i == 0))
            {
                CheckLockedLevels(chaptersInfo[i].chapterUI);
                chaptersInfo[i].gatesUI.gameObject.SetActive(true);
            }
        }
    }

    private void InitFogWithChapterIndex()
    {
        for (int i = 0; i < chaptersInfo.Length; i++)
        {
            if (chaptersInfo[i].gatesUI.fog)
            {
                chaptersInfo[i].gatesUI.fog.chapterIndex = chaptersInfo[i].chapterUI.chapterIndex + 1;
            }
        }
    }

    void OnEnable()
    {
        CoinsFlyUI.OnResourcesFinishedFly += OnResourcesFinishedFly;
        BoosterUnlockPanelUI.OnBoosterUnlocked += OnBoosterUnlocked;

        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.openMecanim.OnGatesOpened += OnGatesOpened;
        }
        // The analytics event is sent on every enable, not only the first.
        Amplitude.Instance.logEvent("Map");
        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.ShowTutorialFinger += ShowGatesTutorialFinger;
        }
        // Removing before adding keeps the handler subscribed once, even if OnEnable runs again
        // without a matching OnDisable.
        ChaptersManager.ChapterUnlocked -= ChaptersManager_ChapterUnlocked;
        ChaptersManager.ChapterUnlocked += ChaptersManager_ChapterUnlocked;
    }

    void OnDisable()
    {
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
        BoosterUnlockPanelUI.OnBoosterUnlocked -= OnBoosterUnlocked;

        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.openMecanim.OnGatesOpened -= OnGatesOpened;
        }

        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.ShowTutorialFinger -= ShowGatesTutorialFinger;
        }
        ChaptersManager.ChapterUnlocked -= ChaptersManager_ChapterUnlocked;
    }

    private void OnResourcesFinishedFly(int cagesNum)
    {
    }

    public void CloseTutorialWindow()
    {
        // Unsubscribing itself lets this method serve both as the Closed handler and as a direct
        // button call without being invoked again later.
        tutorialPanel.GetComponent<TutorialScetch>().Closed -= CloseTutorialWindow;
        tutorialPanel.gameObject.SetActive(false);
        PlayerPrefs.SetInt("LevelSelectorTutorial", 1);
    }

    public void ShowHomeHill()
    {
        if (OnHideTutorial != null)
        {
            // The tutorial is hidden before the transition starts.
            OnHideTutorial();
        }
        StartCoroutine(TransitionToHill(true));

        // Fires right after the out animation begins, before TransitionToHill swaps the panels.
        if (OnMountainOpened != null)
        {
            OnMountainOpened();
        }
    }

    public void ShowHomeHillClickByUser()
    {
        ShowHomeHill();
        Amplitude.Instance.logEvent("Mountain");
    }

    /// <summary>
    /// Plays the out animation, waits its length, swaps which of the two panels is active, then
    /// plays the in animation; true shows the hill and false shows the level selector.
    /// </summary>
    IEnumerator TransitionToHill(bool enableHill)
    {
        transition.OutAnimation();
        yield return new WaitForSeconds(transition.outAnimation.length);
        homeHillPanel.SetActive(enableHill);
        levelSelectorPanel.SetActive(!enableHill);
        // Only the switch to the level selector raises OnLevelSelectorOpened.
        if (!enableHill && OnLevelSelectorOpened != null)
        {
            OnLevelSelectorOpened();
        }
        transition.InAnimation();
    }

    public void ShowLevelSelector()
    {
        StartCoroutine(TransitionToHill(false));
    }

    void OnBoosterUnlocked()
    {
        // A booster unlock skips the mission panel: it picks secondLevel, grants one fire wave
        // charge and loads that level at once.
        _selectedLvl = secondLevel;
        LevelSettings.Instance.fireWaveCharges = 1;
        Play();
    }

    /// <summary>
    /// Only activates buttons and never deactivates them, so a level that is already shown stays
    /// visible; levels are numbered from 1, e.g. levels[0] is checked as level 1.
    /// </summary>
    public void CheckLockedLevels(ChapterUI chpUI)
    {
        if (chpUI == null)
        {
            return;
        }
        int lvlNum = 0;
        for (var j = 0; j < chpUI.levels.Length; j++)
        {
            lvlNum = j + 1;
            var lvl = chpUI.levels[j].GetComponent<LevelUIButton>();
            if (LevelsManager.Instance.IsLevelUnlocked(chpUI.chapterIndex, lvlNum))
            {
                lvl.GetComponent<Button>().gameObject.SetActive(true);
            }
        }
    }
    public void ShowMissionPanel(LevelUIButton lvl)
    {
        LevelSelectorSounds.Instance.PlayLevelButtonSound();
        // The selection is stored before the event fires so that Play uses this level.
        _selectedLvl = lvl;
        // ShowPanel activates the panel before OnLevelSelected fires, so a listener on that panel
        // that subscribes in OnEnable is already listening.
        ShowPanel(missionPanel);
        if (OnLevelSelected != null)
        {
            OnLevelSelected(lvl);
        }
    }

    public void ShowMissionInfo(MissionObjectUI missionUI)
    {
        missionInfo.GetComponent<InfoPanelUI>().missionInfo.GetComponent<UiTextFieldLocalize>().ChangeKey(missionUI.missionInfo);
        ShowPanel(missionInfo);
    }

    /// <summary>
    /// Only plays the closing animation; this method does not deactivate the panel itself.
    /// </summary>
    public void HidePanel(GameObject panel)
    {
        LevelSelectorSounds.Instance.PlayButtonSound();
        LevelSelectorSounds.Instance.PlayModalCloseSound();
        var anim = panel.GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play("modal_out");
        }
    }

    public void ShowPanel(GameObject panel)
    {
        LevelSelectorSounds.Instance.PlayModalSound();
        panel.SetActive(true);
        var anim = panel.GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play("modal_in");
        }
    }

    public void Play()
    {
        if (_playButtonPressed)
        {
            return;
        }
        _playButtonPressed = true;
        LevelSelectorSounds.Instance.PlayButtonSound();
        LevelSettings.Instance.mission = _selectedLvl.missions;
        LevelSettings.Instance.levelName = _selectedLvl.levelName;
        LevelSettings.Instance.levelNameToLoad = _selectedLvl.levelNameToLoad;
        LevelSettings.Instance.levelNameLocalizationKey = _selectedLvl.levelNameLocalizationKey;

        // levelNameToLoad is both stored in LevelSettings and used as the scene name.
        LoadLevelByName(_selectedLvl.levelNameToLoad);
    }

    public void LoadLevelByName(string levelName)
    {
        if (_loadingLevel)
        {
            return;
        }
        _loadingLevel = true;
        // The coroutine runs up to its first yield right away, so _operation is assigned before
        // WaitAnimation reads it once the delay ends.
        StartCoroutine(LoadAsync(levelName));
        transition.OutAnimation();
        StartCoroutine(WaitAnimation());
    }

    IEnumerator LoadAsync(string levelName)
    {
        _operation = SceneManager.LoadSceneAsync(levelName);
        // With activation off, Unity loads the scene in the background but does not switch to it;
        // WaitAnimation allows the switch once the out animation has had time to finish.
        _operation.allowSceneActivation = false;
        yield return _operation;
    }

    IEnumerator WaitAnimation()
    {
        yield return new WaitForSeconds(transition.outAnimation.length);
        _operation.allowSceneActivation = true;
    }

    public void ZoomInGates(GatesUI gates)
    {
        LevelSelectorSounds.Instance.PlayGateZoomSound();
        StartCoroutine(StartZoomIn(gates));
        // The gate's zoom trigger is hidden during the zoom and shown again by StartZoomOut.
        gates.zoomObject.SetActive(false);
        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.blur.SetActive(true);
        }
        if (gatesTutorialFinger.activeSelf)
        {
            gatesTutorialFinger.SetActive(false);
        }
    }

    public void ZoomLevelSelect(GatesUI gates)
    {
        StartCoroutine(StartZoomOut(gates));
    }

    IEnumerator StartZoomIn(GatesUI gates)
    {
        if (OnGatesScaleIn != null)
        {
            OnGatesScaleIn();
        }
        if (homeButton)
        {
            homeButton.SetActive(false);
        }
        float timer = 0;
        var content = scrollView.GetComponent<ScrollRectUI>().content;
        // Dragging and snapping are suspended so they cannot move the content while it is
        // animated.
        scrollView.GetComponent<ScrollRectUI>().enabled = false;
        scrollView.GetComponent<ScrollRectSnap>().IsZooming = true;
        var localScale = content.localScale;
        // Maps the gate's point to content coordinates at 2.5x scale and shifts it right by half
        // the viewport width so the gate ends up horizontally centred; e.g. a point at (400, 100)
        // in an 800-wide view gives -(1000, 250) + (400, 0) = (-600, -250).
        Vector2 targetPos = -((gates.transform.parent.rectTransform().anchoredPosition + gates.zoomObject.transform.rectTransform().anchoredPosition) * 2.5f - Vector2.right * scrollView.GetComponent<RectTransform>().rect.width * 0.5f);
        _startZoomPos = content.anchoredPosition;
        // The timer rises by frame time and is clamped at 1, so the zoom takes about one second;
        // when it reaches 1 the Lerp returns exactly 2.5 and the loop ends.
        while (content.localScale.x < 2.5f)
        {
            timer += Time.deltaTime;

            content.localScale = Vector3.Lerp(localScale, Vector3.one * 2.5f, Mathf.Clamp01(timer));
            content.anchoredPosition = Vector3.Lerp(_startZoomPos, targetPos, Mathf.Clamp01(timer));
            yield return null;
        }
        // Sets the end values exactly, which also covers content that already started at 2.5x or
        // larger and skipped the loop.
        content.anchoredPosition = targetPos;
        content.localScale = Vector3.one * 2.5f;

        gates.mecanimObject.SetActive(true);
        gates.gearHint.SetActive(true);
        // The gate's controls are enabled only after the zoom ends.
        gates.blur.interactable = true;
    }

    IEnumerator StartZoomOut(GatesUI gates)
    {
        if (OnGatesScaleOut != null)
        {
            OnGatesScaleOut();
        }
        float timer = 0;
        gates.mecanimObject.SetActive(false);
        gates.gearHint.SetActive(false);
        gates.blur.interactable = false;

        var content = scrollView.GetComponent<ScrollRectUI>().content;
        var localScale = content.localScale;
        var localStartPos = content.anchoredPosition;

        // Shrinks to scale 1 over about one second while moving back to _startZoomPos.
        while (content.localScale.x > 1)
        {
            timer += Time.deltaTime;

            content.localScale = Vector3.Lerp(localScale, Vector3.one, Mathf.Clamp01(timer));
            content.anchoredPosition = Vector3.Lerp(localStartPos, _startZoomPos, Mathf.Clamp01(timer));
            yield return null;
        }
        // The scene-assigned callbacks run before scrolling is enabled again.
        if (OnGatesScaleOutComplete != null)
        {
            OnGatesScaleOutComplete.Invoke();
        }
        scrollView.GetComponent<ScrollRectUI>().enabled = true;
        scrollView.GetComponent<ScrollRectSnap>().IsZooming = false;
        content.localScale = Vector3.one;

        gates.zoomObject.SetActive(true);
        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.blur.SetActive(false);
        }

        if (homeButton)
        {
            homeButton.SetActive(true);
        }
    }

    private void OnGatesOpened(GatesUI gates)
    {
        StartCoroutine(StartZoomOutForNextChapter(gates));
    }

    /// <summary>
    /// Runs when a gate's opening animation ends: it zooms out to scale 1 over about three seconds
    /// (frame time divided by 3) and centres the content on the gate's unlock target.
    /// </summary>
    private IEnumerator StartZoomOutForNextChapter(GatesUI gates)
    {
        if (OnGatesScaleOut != null)
        {
            OnGatesScaleOut();
        }
        float timer = 0;
        gates.mecanimObject.SetActive(false);
        gates.gearHint.SetActive(false);
        gates.blur.interactable = false;

        var content = scrollView.GetComponent<ScrollRectUI>().content;
        var localScale = content.localScale;
        var localStartPos = content.anchoredPosition;
        // No 2.5 factor here because the content ends at scale 1; the subtracted half viewport
        // width centres the target horizontally.
        var targetPos = -(gates.transform.parent.rectTransform().anchoredPosition + gates.unlockZoomObject.anchoredPosition - Vector2.right * scrollView.GetComponent<RectTransform>().rect.width * 0.5f);

        while (timer < 1f)
        {
            timer += (Time.deltaTime/3f);
            content.localScale = Vector3.Lerp(localScale, Vector3.one, Mathf.Clamp01(timer));
            content.anchoredPosition = Vector3.Lerp(localStartPos, targetPos, Mathf.Clamp01(timer));
            yield return null;
        }
        scrollView.GetComponent<ScrollRectUI>().enabled = true;
        scrollView.GetComponent<ScrollRectSnap>().IsZooming = false;
        content.localScale = Vector3.one;

        for (var i = 0; i < chaptersInfo.Length; i++)
        {
            chaptersInfo[i].gatesUI.blur.SetActive(false);
        }

        // The optional window is shown only after the zoom-out completes.
        if(gates.windowAfterGatesOpen)
        {
            gates.windowAfterGatesOpen.SetActive(true);
        }

        if (homeButton)
        {
            homeButton.SetActive(true);
        }
    }

    void ShowGatesTutorialFinger()
    {
        gatesTutorialFinger.SetActive(true);
    }

    /// <summary>
    /// The index is 1-based: e.g. 3 reveals chaptersInfo[2] and sends "G2". An index of 0 or one
    /// beyond the array is ignored.
    /// </summary>
    private void ChaptersManager_ChapterUnlocked(int unlockedChapterIndex)
    {
        if (unlockedChapterIndex > 0 && chaptersInfo.Length > (unlockedChapterIndex - 1))
        {
            chaptersInfo[unlockedChapterIndex - 1].gatesUI.gameObject.SetActive(true);
            CheckLockedLevels(chaptersInfo[unlockedChapterIndex - 1].chapterUI);
            Amplitude.Instance.logEvent("G" + (unlockedChapterIndex - 1));
            SendAppsFlyerGatesOpenedEvent(unlockedChapterIndex - 1);
        }
    }

    private void SendAppsFlyerGatesOpenedEvent(int gatesIndex)
    {
        // Builds a one-entry description of which gate opened and sends it as an achievement
        // event.
        var debugEventTracked = new System.Collections.Generic.Dictionary<string, string>();
        debugEventTracked.Add("af_description", "Gates number: " + gatesIndex + " opened");
        AppsFlyer.trackRichEvent("af_achievement_unlocked", debugEventTracked);
    }
}
