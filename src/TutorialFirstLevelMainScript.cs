/*
 * Runs the first level's tutorial popups through one shared TutorialScetch. On enable it finds the
 * LevelCamera, listens for the sketch closing, arms the danger trigger unless its PlayerPrefs flag
 * is set, hides the booster arrow and decides whether the dragon-rescue flow is needed. A tutorial
 * that opens stores the camera speed in _prevCamSpeed, zeroes the speed, stops the character and
 * opens the sketch at a state index. Closing the sketch resumes movement and records a PlayerPrefs
 * flag. The rescue flow instead restores the camera and opens the dragon gate. Gate pausing is
 * broadcast through the static GatesShouldBePaused event.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFirstLevelMainScript : MonoBehaviour
{
    /// <summary>
    /// Raised by PauseGates with true when the danger tutorial opens and with false when it first
    /// closes.
    /// </summary>
    public static event Action<bool> GatesShouldBePaused;
    
    private LevelCamera _cam;
    /// <summary>
    /// -1 means no speed has been stored yet; the _prevCamSpeed getter then fills it from the
    /// camera.
    /// </summary>
    private float _prevS = -1f;
    /// <summary>
    /// Set when the sketch was opened from the booster path, so closing it only shows the booster
    /// arrow again instead of resuming play.
    /// </summary>
    private bool _tutorialCameFromBoosters;

    public TutorialScetch tutorialSketch;
    
    [Header("Booster Tutor")]
    public GameObject boosterArrow;
    
    [Header("Danger Tutor")]
    public TriggerObject dangerTrigger;
    
    [Header("Fireball Tutor")]
    public TriggerObject fireballTrigger;

    [Header("Get Heart dragon Tutor")]
    public TriggerObject saveDragonTrigger;
    public TutorialZeroLevelMainScript.TutorialGate dragonsGate;
    public DragonSave dragonToSaveInRoom;
    
    /// <summary>
    /// Returns the stored speed, or reads the camera's true speed on first use, so restoring before
    /// any freeze still gives a real speed rather than -1.
    /// </summary>
    private float _prevCamSpeed
    {
        get
        {
            if (_prevS == -1f)
            {
                _prevS = _cam.GetTrueCameraSpeed();
            }

            return _prevS;
        }
        set { _prevS = value; }
    }

    private void OnEnable()
    {
        _cam = FindObjectOfType<LevelCamera>();
        
        tutorialSketch.Closed += TutorialSketch_Closed;
        
        // GetInt returns 0 for a missing key, so the danger tutorial is armed on a fresh install
        // and skipped once the flag is 1.
        if (PlayerPrefs.GetInt(@"DangerTutorialShown") == 0)
            dangerTrigger.OnTriggered += DangerTrigger_OnTriggered;
        SetActiveIfNotNull(boosterArrow, false);
        CheckIfSaveDragonTutorialNeeded();
    }

    private void OnDisable()
    {
        tutorialSketch.Closed -= TutorialSketch_Closed;
        // Removing a handler that was never added leaves a C# event unchanged, so every handler is
        // detached here whether or not it was attached.
        dangerTrigger.OnTriggered -= DangerTrigger_OnTriggered;
        Character.OnAbilityChanged -= CharacterOnAbilityChanged;
        fireballTrigger.OnTriggered -= FireballTrigger_OnTriggered;
        BoosterManagerUI.OnFireWaveBuyCallback -= BoosterManagerOnFireWaveBoght;
	    dragonToSaveInRoom.DragonRescued -= DragonToSaveInRoomOnDragonRescued;
    }
    
    private void DangerTrigger_OnTriggered()
    {
        // Unsubscribing first means the trigger can start this tutorial only once per enable.
        dangerTrigger.OnTriggered -= DangerTrigger_OnTriggered;

        PauseGates(true);

        // The live speed is stored before it is zeroed so that TutorialSketch_Closed can restore
        // it.
        _prevCamSpeed = _cam.GetTrueCameraSpeed();
        _cam.CurrentCameraSpeed = 0f;
        Character.StopMove();

        tutorialSketch.gameObject.SetActive(true);
        tutorialSketch.ChangeState(3);
    }
	
    private void TutorialSketch_Closed()
    {
        tutorialSketch.gameObject.SetActive(false);

        // The booster path froze neither the camera nor the character, so nothing is resumed and
        // only the arrow is shown.
        if (_tutorialCameFromBoosters)
        {
            _tutorialCameFromBoosters = false;
            SetActiveIfNotNull(boosterArrow, true);
            return;
        }
		
        Character.ProceedMove();
        
        _cam.CurrentCameraSpeed = _prevCamSpeed;
        
        // The first close after the danger tutorial sets its flag to 1, unpauses the gates and
        // returns; any later close falls through and sets the fireball flag instead.
        if (PlayerPrefs.GetInt(@"DangerTutorialShown") == 0)
        {
            PlayerPrefs.SetInt(@"DangerTutorialShown", 1);
            
            PauseGates(false);
            
            return;
        }

        PlayerPrefs.SetInt(@"FireBallTutorialShown", 1);


    }

    private void CharacterOnAbilityChanged(AbilityManager.ActiveAbilities activeAbilities)
    {
	    if (activeAbilities != AbilityManager.ActiveAbilities.FireBall)
		    return;
			
        Character.OnAbilityChanged -= CharacterOnAbilityChanged;

        _prevCamSpeed = _cam.GetTrueCameraSpeed();
        _cam.CurrentCameraSpeed = 0f;
        Character.StopMove();

        tutorialSketch.gameObject.SetActive(true);
        tutorialSketch.ChangeState(4);
    }

    private void FireballTrigger_OnTriggered()
    {
        fireballTrigger.OnTriggered -= FireballTrigger_OnTriggered;
        
        _prevCamSpeed = _cam.GetTrueCameraSpeed();
        _cam.CurrentCameraSpeed = 0f;
        Character.StopMove();

        tutorialSketch.gameObject.SetActive(true);
        tutorialSketch.ChangeState(4);
    }

    private void ShowSketchTutor()
    {
        PlayerPrefs.SetInt("BoosterBuyTutorialShown", 1);
        
        tutorialSketch.gameObject.SetActive(true);
        tutorialSketch.ChangeState(6);
        
        _tutorialCameFromBoosters = true;
    }

	public static void PauseGates(bool isPaused)
	{
		if (GatesShouldBePaused != null) GatesShouldBePaused(isPaused);
	}

	private void BoosterManagerOnFireWaveBoght()
	{
		BoosterManagerUI.OnFireWaveBuyCallback -= BoosterManagerOnFireWaveBoght;
		SetActiveIfNotNull(boosterArrow, false);
	}

    /// <summary>
    /// Decodes the saved cage statistics, which are lists of cages under string keys, and returns
    /// true on the first cage of the given type with isSaved 1, also requiring isOpened 1 when
    /// isToCheckForOpened is true. A null or empty dictionary gives false. For example, a matching
    /// cage with saved 1 and opened 0 is skipped when the opened check is on, but returns true when
    /// it is off.
    /// </summary>
    private bool CheckIfDragonSavedAndOpenedInMountain(CageType cateType, bool isToCheckForOpened = true)
    {
        Dictionary<string,List<DragonCageInfo>> dragonCageStatistics = Tiny.Json.Decode<Dictionary<string,List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));
        if (dragonCageStatistics == null || dragonCageStatistics.Keys.Count == 0)
            return false;
        
        foreach (var kvp in dragonCageStatistics)
        {
            List<DragonCageInfo> dragonList = kvp.Value;
            for (int i = 0; i < dragonList.Count; i++)
            {
                if (dragonList[i].cageType == cateType && dragonList[i].isSaved == 1)
                {
                    if (isToCheckForOpened && dragonList[i].isOpened != 1)
                    {
                        continue;
                    }

                    return true;
                }
            }
        }

        return false;
    }
    
    private void SetActiveIfNotNull(GameObject go, bool isActive)
    {
        if (go) go.SetActive(isActive);
    }

    /// <summary>
    /// Freezes the camera and stores its speed; DragonToSaveInRoomOnDragonRescued restores it
    /// later.
    /// </summary>
    public void OnSaveDragonTrigger()
    {
        _prevCamSpeed = _cam.GetTrueCameraSpeed();
        _cam.CurrentCameraSpeed = 0f;
    }

    /// <summary>
    /// Runs on rescue: it hides the trigger, stops listening, restores the stored camera speed,
    /// snaps both gate quads to their target positions and calls Move on the gate trigger.
    /// </summary>
    private void DragonToSaveInRoomOnDragonRescued(DragonCageState dragonCageState)
    {
	    SetActiveIfNotNull(saveDragonTrigger.gameObject, false);
	    dragonToSaveInRoom.DragonRescued -= DragonToSaveInRoomOnDragonRescued;
	    _cam.CurrentCameraSpeed = _prevCamSpeed;
	    dragonsGate.rightQuad.position = dragonsGate.rightTarget.position;
        dragonsGate.leftQuad.position = dragonsGate.leftTarget.position;
	    dragonsGate.trigger.Move();
    }

    private void CheckIfSaveDragonTutorialNeeded()
    {
	    // Passing false checks only isSaved. If a MASTER_HEART_1 dragon is already saved under any
	    // key, the rescue trigger and the gate trigger are hidden and no rescue handler is
	    // attached.
	    if (CheckIfDragonSavedAndOpenedInMountain(CageType.MASTER_HEART_1, false))
	    {
	    	SetActiveIfNotNull(saveDragonTrigger.gameObject, false);
		    SetActiveIfNotNull(dragonsGate.trigger.gameObject, false);
		    return;
	    }
	    
	    dragonToSaveInRoom.DragonRescued += DragonToSaveInRoomOnDragonRescued;
    }
}
