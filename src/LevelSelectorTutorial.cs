/*
 * Drives the level-selector tutorial through three stages, each stored as a PlayerPrefs flag, plus
 * separate flags for the in-mountain step and for the whole tutorial. Start removes or locks menu
 * elements according to those flags. Transition-in and resource-fly events then move the current
 * stage on by showing modals from an indexed array, showing finger hints and adding click triggers
 * to level buttons. CompleteLevelSelectorTutorial sets the first unset stage flag, and
 * StartTutorialLevel plays the level that matches the current stage. A shared
 * TutorialListenForMedalCanFly object passed to the first gates holds the medals until
 * FinishMedalTutorial clears it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A reference object, so the first gates and this tutorial read and write the same flag.
/// </summary>
public class TutorialListenForMedalCanFly {
    //hack for turaliy! this is the flag for Medals, that they stop after appear on screen!
    public bool isMedalsStopedAfterAppearOnScreenWaitingForTutorialModalEnd;
}

public class LevelSelectorTutorial : MonoBehaviour {
    public MainMenuBehavior mainMenuBehavior;

    [SerializeField]
    private GameObject mountainButton;

    [SerializeField]
    private ScrollRectUI scrollingScript;

    [SerializeField]
    private GameObject miniGameButton;

    [SerializeField]
    private GameObject chestPortalsMenuButton;

    [SerializeField]
    private Button mountainButtonUi;

    [SerializeField]
    private GameObject[] modals;

    public TutorialScetch tutorialsObject;

    [SerializeField]
    private GameObject firstLevelFinger;

    [SerializeField]
    private GameObject secondLevelFinger;

    [SerializeField]
    private EventTrigger medalsSpeedUpZone;

    [SerializeField]
    private GameObject gatesClickZone;

    [SerializeField]
    private GameObject coinsMap;

    [SerializeField]
    private GatesUI firstGates;

    [SerializeField]
    private LevelUIButton levelUIButton;

    [SerializeField]
    private LevelUIButton[] levelUIButtons;

    private int modalIndex;
    private bool levelReady;

    public bool doNotShowTutorial;

    private List<EventTrigger> _prevTriggersForClick;
    private TutorialListenForMedalCanFly _tutorialListener;

    /// <summary>
    /// A missing key reads 0, so a fresh install starts before the first stage; a flag becomes 1
    /// only through CompleteLevelSelectorTutorial.
    /// </summary>
    private bool IsTutorBeforeFirstLevelComplete {
        get {
            return PlayerPrefs.GetInt("TutorLevelSelectorBeforeFirstLevelComplete") == 1;
        }
    }

    private bool IsTutorBeforeSecondLevelComplete {
        get {
            return PlayerPrefs.GetInt("TutorLevelSelectorBeforeSecondLevelComplete") == 1;
        }
    }

    private bool IsTutorBeforeThirdLevelComplete {
        get {
            return PlayerPrefs.GetInt("TutorLevelSelectorBeforeThirdLevelComplete") == 1;
        }
    }

    /// <summary>
    /// Once the whole tutorial is marked done, the tutorial and the mountain tutorial are destroyed
    /// at once and nothing below runs.
    /// </summary>
    void Start() {
        if (PlayerPrefs.GetInt("TutorLevelSelectorComplete", 0) == 1) {
            if (tutorialInMountain) {
                DestroyImmediate(tutorialInMountain.gameObject);
            }

            DestroyImmediate(gameObject);
            return;
        }

        // The first level button loses its own EventTrigger so that its tutorial click comes only
        // from AddFirstLevelClickEvent; all level buttons start non-interactable.
        DestroyImmediate(levelUIButton.GetComponent<EventTrigger>());
        for (int i = 0; i < levelUIButtons.Length; i++) {
            levelUIButtons[i].GetComponent<Button>().interactable = false;
        }

        // Before the second stage is done, the flag is set to true and handed to the first gates,
        // and FinishMedalTutorial later clears it; the medals speed-up trigger is destroyed for
        // this visit.
        if (!IsTutorBeforeSecondLevelComplete) {
            DestroyImmediate(mountainButton.gameObject);
            _tutorialListener = new TutorialListenForMedalCanFly();
            _tutorialListener.isMedalsStopedAfterAppearOnScreenWaitingForTutorialModalEnd = true;
            firstGates.tutorialStopFlag = _tutorialListener;
            Destroy(medalsSpeedUpZone);
        }

        // Stays hidden until AfterTutorialInMountain stores the in-mountain flag and shows it
        // again.
        if (PlayerPrefs.GetInt("TutorLevelSelectorInMountainComplete", 0) == 0) {
            gatesClickZone.gameObject.SetActive(false);
        }

        scrollingScript.enabled = false;
        firstLevelFinger.gameObject.SetActive(false);
        secondLevelFinger.SetActive(false);

        for (int i = 0; i < modals.Length; i++) {
            modals[i].gameObject.SetActive(false);
        }


        //Mission texts and icons:
        foreach (var g in missionBubbles) {
            g.SetActive(false);
        }

        dragon.gameObject.SetActive(false);
        dragonBubble.gameObject.SetActive(false);

        DestroyImmediate(miniGameButton);

        // The chest portals button exists only once the third stage is done.
        if (!IsTutorBeforeThirdLevelComplete) {
            DestroyImmediate(chestPortalsMenuButton);
        }

        if ((IsTutorBeforeThirdLevelComplete) && (PlayerPrefs.GetInt("TutorLevelSelectorComplete", 0) == 0)) {
            gatesClickZone.gameObject.SetActive(false);
            mountainButtonUi.interactable = false;
        }
    }

    /// <summary>
    /// Resource-fly events are handled only after the first stage is done and while the second or
    /// third is still open; the handler is removed before it is added, so enabling again does not
    /// double it.
    /// </summary>
    private void OnEnable() {
        Transition.OnTransitionInFinshed += OnTransitionFinished;
        _dragonBubbleText = dragonBubble.GetComponentInChildren<UITextTypeWriter>();

        if (!IsTutorBeforeSecondLevelComplete || !IsTutorBeforeThirdLevelComplete) {
            if (IsTutorBeforeFirstLevelComplete) {
                CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
                CoinsFlyUI.OnResourcesFinishedFly += OnResourcesFinishedFly;
            }
        }
    }

    void OnDisable() {
        Transition.OnTransitionInFinshed -= OnTransitionFinished;
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
    }

    /// <summary>
    /// Shows one mission-icon group per stage reached; for example, with the first stage done and
    /// the second not, groups 0 and 1 are shown. The third stage needs at least three groups.
    /// </summary>
    public void OnPreLevelModalEnabled() {
        if (!IsTutorBeforeFirstLevelComplete) {
            missionIconsParentObjects[0].SetActive(true);
            return;
        }

        if (!IsTutorBeforeSecondLevelComplete) {
            missionIconsParentObjects[0].SetActive(true);
            missionIconsParentObjects[1].SetActive(true);
            return;
        }

        if (!IsTutorBeforeThirdLevelComplete) {
            missionIconsParentObjects[0].SetActive(true);
            missionIconsParentObjects[1].SetActive(true);
            missionIconsParentObjects[2].SetActive(true);
            return;
        }
    }

    /// <summary>
    /// Only the "start" step is handled: the dragon appears with the mission bubble of the current
    /// stage.
    /// </summary>
    public void OnProcessNextTutorialSteps(string step) {
        if (step == "start") {
            dragon.gameObject.SetActive(true);
            if (!IsTutorBeforeFirstLevelComplete) {
                missionBubbles[0].SetActive(true);
                return;
            }

            if (!IsTutorBeforeSecondLevelComplete) {
                missionBubbles[1].SetActive(true);
                return;
            }

            if (!IsTutorBeforeThirdLevelComplete) {
                missionBubbles[2].SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// Unhooks itself from both the normal and the forced type-complete events so it runs once,
    /// then starts the icon punch chain at missionIndex.
    /// </summary>
    void OnDragonBubbleTypeComplete() {
        _dragonBubbleText.typeComplete.RemoveListener(OnDragonBubbleTypeComplete);
        if (_dragonBubbleText.typeCompleteForced != null)
            _dragonBubbleText.typeCompleteForced.RemoveListener(OnDragonBubbleTypeComplete);

        missionIcons[missionIndex].transform.DOPunchScale(Vector3.one, 0.5f)
            .OnComplete(OnMissionBlinkComplete);
    }

    /// <summary>
    /// Each finished punch shows the bubble at missionIndex, advances the index and punches the
    /// next icon. With three icons starting at 0, the second callback raises missionIndex to 2,
    /// which equals Length - 1 and starts the hide timer.
    /// </summary>
    void OnMissionBlinkComplete() {
        if (missionIndex < missionIcons.Length) {
            missionBubbles[missionIndex].SetActive(true);
            missionBubbles[missionIndex].GetComponentInChildren<UITextTypeWriter>().Show();
            missionIndex++;
            missionIcons[missionIndex].transform.DOPunchScale(Vector3.one, 0.5f)
                .OnComplete(OnMissionBlinkComplete);
        }

        if (missionIndex == missionIcons.Length - 1) {
            StartCoroutine(HideAllBubbles());
        }
    }

    IEnumerator HideAllBubbles() {
        yield return new WaitForSeconds(hideAllBubblesTimeOut);
        FinishTextsBubblesOnMissions();
    }

    /// <summary>
    /// Clears the mission texts and the dragon, and shows the button that follows them.
    /// </summary>
    public void FinishTextsBubblesOnMissions() {
        foreach (var g in missionBubbles) {
            g.SetActive(false);
        }

        dragon.SetActive(false);
        dragonBubble.SetActive(false);
        button.SetActive(true);
    }

    /// <summary>
    /// Only the first unset flag is written, so each call moves on by exactly one stage; Save
    /// writes it out at once.
    /// </summary>
    public void CompleteLevelSelectorTutorial() {
        if (!IsTutorBeforeFirstLevelComplete) {
            PlayerPrefs.SetInt("TutorLevelSelectorBeforeFirstLevelComplete", 1);
            PlayerPrefs.Save();
            return;
        }

        if (!IsTutorBeforeSecondLevelComplete) {
            PlayerPrefs.SetInt("TutorLevelSelectorBeforeSecondLevelComplete", 1);
            PlayerPrefs.Save();
            return;
        }

        if (!IsTutorBeforeThirdLevelComplete) {
            PlayerPrefs.SetInt("TutorLevelSelectorBeforeThirdLevelComplete", 1);
            PlayerPrefs.Save();
        }
    }

    public void AddFirstLevelClickEvent() {
        EventTrigger trigger = levelUIButton.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry clickEntry = new EventTrigger.Entry();
        clickEntry.eventID = EventTriggerType.PointerClick;
        clickEntry.callback.AddListener(OnFirstLevelClick);
        trigger.triggers.Add(clickEntry);
    }

    /// <summary>
    /// Indexes past the array are ignored. The chosen button stays non-interactable from Start and
    /// gets a click trigger that opens modal 2 with its level name as the caption, while every
    /// other level button is enabled.
    /// </summary>
    public void AddLevelClickEvent(int levelIndex) {
        if (levelUIButtons == null || levelUIButtons.Length <= levelIndex) {
            return;
        }

        EventTrigger trigger = levelUIButtons[levelIndex].gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry clickEntry = new EventTrigger.Entry();
        clickEntry.eventID = EventTriggerType.PointerClick;
        clickEntry.callback.AddListener(OnFirstLevelClick);
        trigger.triggers.Add(clickEntry);
        captionKey.Key = levelUIButtons[levelIndex].levelNameLocalizationKey;

        for (int i = 0; i < levelUIButtons.Length; i++) {
            if (i != levelIndex) {
                levelUIButtons[i].GetComponent<Button>().interactable = true;
            }
        }
    }

    void OnFirstLevelClick(BaseEventData arg0) {
        ShowModalByIndex(2);
    }

    /// <summary>
    /// Stage one opens with the princess sketch and stage two with the medal modal; later stages do
    /// nothing here.
    /// </summary>
    void OnTransitionFinished() {
        if (!IsTutorBeforeFirstLevelComplete) {
            ShowPrincessFlyAwaySketch();
            return;
        }

        if (!IsTutorBeforeSecondLevelComplete) {
            ShowMedalTutorialModal();
            return;
        }
    }

    public PrincessFlyAwaySketch princessFlyAwaySketchPrefab;

    /// <summary>
    /// The sketch raises OnAnimationEnd and then destroys itself, which leads to modal 1.
    /// </summary>
    private void ShowPrincessFlyAwaySketch() {
        GameObject princessFlyAwaySketchObject = Instantiate(princessFlyAwaySketchPrefab.gameObject);
        princessFlyAwaySketchObject.GetComponent<PrincessFlyAwaySketch>().OnAnimationEnd +=
            OnPrincessFlySketchFinished;
    }

    void OnPrincessFlySketchFinished() {
        ShowModalByIndex(1);
    }

    /// <summary>
    /// The int argument is not used. In stage two, the finger hint and click trigger go on the
    /// second level button. In stage three, the mountain tutorial runs first when a heart dragon is
    /// rescued, and the third level click is added in either case.
    /// </summary>
    void OnResourcesFinishedFly(int i) {
        if (!IsTutorBeforeSecondLevelComplete) {
            secondLevelFinger.SetActive(true);
            secondLevelFinger.GetComponentInChildren<Animator>().Play("Press");
            AddSecondButtonClickEvent(levelUIButtons[1]);
            return;
        }

        if (!IsTutorBeforeThirdLevelComplete) {
            if (CheckIfHeartDragonResqued()) {
                tutorialInMountain.gameObject.SetActive(true);
                tutorialInMountain.TutorialInMountainFinished += AfterTutorialInMountain;
                mainMenuBehavior.ShowHomeHill();
            }

            AddLevelClickEvent(2);
            return;
        }
    }

    public TutorialInMountain tutorialInMountain;

    /// <summary>
    /// Decodes the cage statistics JSON, grouped by string key. The result is true only if a
    /// MASTER_HEART_1 cage is saved but neither opened nor on the drop zone; empty or undecodable
    /// data gives false.
    /// </summary>
    bool CheckIfHeartDragonResqued() {
        Dictionary<string, List<DragonCageInfo>> data =
            Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(
                PlayerPrefs.GetString("DragonCageStatistics"));
        if (data != null && data.Keys.Count > 0) {
            foreach (var entity in data) {
                List<DragonCageInfo> levelDragoncages = entity.Value;
                for (int i = 0; i < levelDragoncages.Count; i++) {
                    if (levelDragoncages[i].cageType == CageType.MASTER_HEART_1) {
                        if (levelDragoncages[i].isSaved == 1 && levelDragoncages[i].isOpened == 0 &&
                            levelDragoncages[i].isOnDropZone == 0) {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Unhooks, shows the gates click zone again and stores the flag that Start checks before it
    /// hides that zone.
    /// </summary>
    void AfterTutorialInMountain() {
        if (tutorialInMountain) tutorialInMountain.TutorialInMountainFinished -= AfterTutorialInMountain;

        gatesClickZone.gameObject.SetActive(true);
        PlayerPrefs.SetInt("TutorLevelSelectorInMountainComplete", 1);
    }

    /// <summary>
    /// Out-of-range indexes are ignored. Every modal below the index is hidden before the chosen
    /// one is shown and its Animator enabled; for example, index 2 hides 0 and 1, while higher
    /// modals are left as they are.
    /// </summary>
    public void ShowModalByIndex(int index) {
        if (modals != null && modals.Length > index) {
            if (index > 0) {
                for (int i = 0; i < index; i++) {
                    modals[i].gameObject.SetActive(false);
                }
            }

            modals[index].SetActive(true);
            modals[index].gameObject.GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// Opens the tutorial sketch in state 5; closing it hides the sketch and adds the second
    /// level's click trigger.
    /// </summary>
    public void ShowGatesTutorial() {
        tutorialsObject.gameObject.SetActive(true);
        tutorialsObject.ChangeState(5);
        tutorialsObject.Closed += CloseTutorialWindow;
    }

    void CloseTutorialWindow() {
        tutorialsObject.Closed -= CloseTutorialWindow;
        tutorialsObject.gameObject.SetActive(false);
        AddLevelClickEvent(1);
    }

    /// <summary>
    /// Chooses level button 0, 1 or 2 by the first unfinished stage and plays it; nothing happens
    /// once all three stages are done.
    /// </summary>
    public void StartTutorialLevel() {
        if (!IsTutorBeforeFirstLevelComplete) {
            mainMenuBehavior.SelectedLvl = levelUIButtons[0];
            mainMenuBehavior.Play();
            return;
        }

        if (IsTutorBeforeFirstLevelComplete && !IsTutorBeforeSecondLevelComplete) {
            mainMenuBehavior.SelectedLvl = levelUIButtons[1];
            mainMenuBehavior.Play();
            return;
        }

        if (IsTutorBeforeSecondLevelComplete && !IsTutorBeforeThirdLevelComplete) {
            mainMenuBehavior.SelectedLvl = levelUIButtons[2];
            mainMenuBehavior.Play();
            return;
        }
    }

    private void ShowMedalTutorialModal() {
        ShowModalByIndex(3);
    }

    /// <summary>
    /// Acts only when Start created the listener, that is, before the second stage was done.
    /// </summary>
    public void FinishMedalTutorial() {
        if (_tutorialListener != null) {
            LevelSelectorSounds.Instance.PlayButtonSound();
            _tutorialListener.isMedalsStopedAfterAppearOnScreenWaitingForTutorialModalEnd = false;
        }
    }

    void OnSecondLevelButtonClick(BaseEventData arg0) {
        secondLevelFinger.SetActive(false);
        ShowModalByIndex(2);
    }


    /// <summary>
    /// Same as AddLevelClickEvent's trigger, but the click also hides the second level finger.
    /// </summary>
    void AddSecondButtonClickEvent(LevelUIButton button) {
        EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry clickEntry = new EventTrigger.Entry();
        clickEntry.eventID = EventTriggerType.PointerClick;
        clickEntry.callback.AddListener(OnSecondLevelButtonClick);
        trigger.triggers.Add(clickEntry);
        captionKey.Key = button.levelNameLocalizationKey;
    }


    #region Modal 3 code

    [SerializeField, Header("Modal3 elements")]
    private UiTextFieldLocalize captionKey;

    [SerializeField]
    private GameObject[] missionIconsParentObjects;

    [SerializeField]
    private GameObject[] missionIcons;

    [SerializeField]
    private GameObject[] missionBubbles;

    [SerializeField]
    private GameObject dragon;

    [SerializeField]
    private GameObject dragonBubble;

    private UITextTypeWriter _dragonBubbleText;

    [SerializeField]
    private GameObject button;

    /// <summary>
    /// Seconds between the last mission punch starting and the bubbles being hidden.
    /// </summary>
    [SerializeField]
    private float hideAllBubblesTimeOut = 3.0f;

    /// <summary>
    /// Starts at 0 and is advanced only by OnMissionBlinkComplete.
    /// </summary>
    private int missionIndex;

    #endregion
}
