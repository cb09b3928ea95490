/*
 * Runs the first tutorial level as a chain of rooms. Each room is started by a trigger, usually
 * paired with a trigger that stops the camera, and is finished by a modal's Successed event. A
 * room start raises the character's top viewport border to 0.78 and stops the camera, saving its
 * speed. Finishing a room restores both, snaps the gate's quads to their targets and calls the
 * gate trigger's Move. The coins room is the step that arms the dragons room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialZeroLevelMainScript : MonoBehaviour {
	private LevelCamera _cam;

	public TutorialModal getAbilityModal;
	public GameObject arrowOnShieldPickUp;
	public TutorialModal useAbilityModal;
	public TriggerObject slowMoTrigger;
	public GameObject startPickupObject;

	/// <summary>
	/// Their volume goes off while the control sketch shows and comes back once it closes.
	/// </summary>
	public MonkeyTower[] sleepingEnemies;

	[Header("Coins Room")]
	public TriggerObject collectCoinsTrigger;
	public TriggerObject collectCoinsCameraStopTrigger;
	public TutorialModalWithCounter collectCoinsModal;
	public TutorialGate coinsGate;
	/// <summary>
	/// Given to the coins modal as its target; each coin collected adds one to the counter.
	/// </summary>
	public int coinsToCollectNumber = 12;

	[Header("Boxes Room")]
	public TutorialGate boxesGate;
	public TutorialModalWithCounter collectBoxesModal;
	public TriggerObject collectBoxesCameraStopTrigger;
	public GameObject boxesRoomPickUpObject;
	public GameObject boxesTutorialObject;
	public Box[] boxesToDestroy;

	[Header("Wood Room")]
	public TriggerObject[] woodStopTriggers;
	public TriggerObject[] woodProceedTriggers;

	[Header("Dragons Room")]
	public TriggerObject collectDragonsTrigger;
	public TriggerObject collectDragonsCameraStopTrigger;
	public TutorialModalWithCheckBox collectOneDragonModal;
	public DragonSave[] dragonsToRescueInRoom;
	public TutorialGate dragonsGate;

	[Header("Sketch Tutorial")]
	public TutorialScetch tutorialSketch;

	/// <summary>
	/// Read from the character in OnEnable and restored whenever the shield step or a room ends.
	/// </summary>
	private float _prevCharTopBorder;
	private float _newCharTopBorder;
	/// <summary>
	/// A single slot shared by every stop and resume pair, so a resume uses the speed saved by the
	/// latest stop.
	/// </summary>
	private float _prevCamSpeed;
	private int _coinsCount;
	private int _boxCount;
	/// <summary>
	/// Counts the wood stop triggers fired so far; the proceed trigger to hide sits at this index
	/// minus one.
	/// </summary>
	private int _proceedTriggerIndex;
	private int _dragonsCount;

	[System.Serializable]
	public class TutorialGate
	{
		public ObjectMoveTrigger trigger; 

		public Transform rightQuad;
		public Transform leftQuad;

		public Transform rightTarget;
		public Transform leftTarget;
	}

	/// <summary>
	/// Subscribes the entry handlers of every room and hides pickups and proceed triggers until
	/// they are needed. Coin counting and the dragons entry trigger are subscribed later, inside
	/// the room flow.
	/// </summary>
	void OnEnable () {
		
		// Registers this scene with LevelSettings and takes the name to reload from the scene that
		// is loaded now.
		LevelSettings.Instance.levelName = "Побег";
		LevelSettings.Instance.levelNameToLoad = Application.loadedLevelName;
		LevelSettings.Instance.levelNameLocalizationKey = "Chapter1.Level1.Name";
		
		_cam = FindObjectOfType<LevelCamera>();

		CharacterStartState.OnStartStateFinished += ShowControlTutorial;
		Character.OnAbilityChanged += CharacterOnAbilityChanged;

		collectCoinsTrigger.OnTriggered += CollectCoinsTriggerOnTriggered;
		collectCoinsCameraStopTrigger.OnTriggered += CollectCoinsCameraStopTrigger_OnTriggered;

		collectBoxesCameraStopTrigger.OnTriggered += CollectBoxesCameraStopTrigger_OnTriggered;

		collectDragonsCameraStopTrigger.OnTriggered += CollectDragonsCameraStopTrigger_OnTriggered;

		boxesRoomPickUpObject.SetActive(false);

		for (int i = 0; i < woodStopTriggers.Length; i++)
		{
			woodStopTriggers[i].OnTriggered += WoodStopTriggerOnTriggered;
		}
		// Proceed triggers start hidden; each one is shown only by its matching stop trigger.
		for (int i = 0; i < woodProceedTriggers.Length; i++)
		{
			woodProceedTriggers[i].OnTriggered += WoodProceedTriggerOnTriggered;
			woodProceedTriggers[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < dragonsToRescueInRoom.Length; i++)
		{
			dragonsToRescueInRoom[i].DragonRescued += OnDragonRescued;
		}
		
		tutorialSketch.Closed += TutorialSketchOnClosed;

		// Hidden until the control sketch closes and OnStartStateFinished shows it.
		startPickupObject.SetActive(false);

		_prevCharTopBorder = Character.Instance.yHardViewPortTop;
		_newCharTopBorder = 0.78f;
	}

	void OnDisable()
	{
		CharacterStartState.OnStartStateFinished -= ShowControlTutorial;
		Character.OnAbilityChanged -= CharacterOnAbilityChanged;

		collectCoinsTrigger.OnTriggered -= CollectCoinsTriggerOnTriggered;
		collectCoinsCameraStopTrigger.OnTriggered -= CollectCoinsCameraStopTrigger_OnTriggered;
		collectBoxesCameraStopTrigger.OnTriggered -= CollectBoxesCameraStopTrigger_OnTriggered;
		collectDragonsCameraStopTrigger.OnTriggered -= CollectDragonsCameraStopTrigger_OnTriggered;
		// Removing a handler that was never added does nothing, so this is harmless if the coins
		// room never started.
		Collectable.OnCoinCollected -= Collectable_onCoinCollected;

		tutorialSketch.Closed -= TutorialSketchOnClosed;

		for (int i = 0; i < woodStopTriggers.Length; i++)
		{
			woodStopTriggers[i].OnTriggered -= WoodStopTriggerOnTriggered;
		}
		for (int i = 0; i < woodProceedTriggers.Length; i++)
		{
			woodProceedTriggers[i].OnTriggered -= WoodProceedTriggerOnTriggered;
		}
		for (int i = 0; i < dragonsToRescueInRoom.Length; i++)
		{
			dragonsToRescueInRoom[i].DragonRescued -= OnDragonRescued;
		}
	}

	/// <summary>
	/// Runs on the sketch's Closed event, not on the character's start state. It unsubscribes
	/// itself so that later sketch closes do not reopen the shield step.
	/// </summary>
	private void OnStartStateFinished()
	{
		getAbilityModal.gameObject.SetActive(true);
		arrowOnShieldPickUp.SetActive(true);
		tutorialSketch.Closed -= OnStartStateFinished;
		Character.Instance.yHardViewPortTop = _newCharTopBorder;
		startPickupObject.SetActive(true);

		if (sleepingEnemies != null)
		{
			for (int i = 0; i < sleepingEnemies.Length; i++)
			{
				sleepingEnemies[i].TurnVoumeOnOff(true);
			}
		}
	}

	private void CharacterOnAbilityChanged(AbilityManager.ActiveAbilities activeAbilities)
	{
		// Ignores every ability but Shield. The first Shield ends the step, unsubscribes and
		// restores the border.
		if(activeAbilities != AbilityManager.ActiveAbilities.Shield) return;
		Character.OnAbilityChanged -= CharacterOnAbilityChanged;
		getAbilityModal.ModalDone();
		arrowOnShieldPickUp.SetActive(false);
		Character.Instance.yHardViewPortTop = _prevCharTopBorder;
	}

	IEnumerator WaitGetAbilityModal()
	{
		yield return new WaitForSeconds(0f);
		
		useAbilityModal.gameObject.SetActive(true);
	}

	private void GetAbilityModalOnClosed()
	{
		getAbilityModal.Closed -= GetAbilityModalOnClosed;
		useAbilityModal.transform.position = getAbilityModal.transform.position;
	}

	private void ShieldAbilityOnAbilityFiredCallback()
	{
		AbilityManager.OnAbilityFiredCallback -= ShieldAbilityOnAbilityFiredCallback;

		useAbilityModal.ModalDone();
	}

	/// <summary>
	/// Handles the end of the character's start state: saves the camera speed, freezes camera and
	/// character, and opens sketch state 1. Both Closed handlers added here remove themselves, so
	/// the next close resumes movement and opens the shield step once.
	/// </summary>
	private void ShowControlTutorial()
	{
		_prevCamSpeed = _cam.GetTrueCameraSpeed();
		_cam.CurrentCameraSpeed = 0;
		Character.StopMove();

		tutorialSketch.Closed += TutorialSketchOnClosedProceedMove;
		tutorialSketch.Closed += OnStartStateFinished;
		tutorialSketch.gameObject.SetActive(true);
		tutorialSketch.ChangeState(1);

		if (sleepingEnemies != null)
		{
			for (int i = 0; i < sleepingEnemies.Length; i++)
			{
				sleepingEnemies[i].TurnVoumeOnOff(false);
			}
		}
	}

	private void CollectCoinsTriggerOnTriggered()
	{
		// Runs each time the entry trigger fires; the room ends only when the modal raises
		// Successed.
		collectCoinsModal.totalNumber = coinsToCollectNumber;
		Collectable.OnCoinCollected += Collectable_onCoinCollected;
		collectCoinsModal.Successed += CollectCoinsModal_Closed;
		collectCoinsModal.gameObject.SetActive(true);
		Character.Instance.yHardViewPortTop = _newCharTopBorder;
	}

	private void CollectCoinsCameraStopTrigger_OnTriggered()
	{
		collectCoinsCameraStopTrigger.OnTriggered -= CollectCoinsCameraStopTrigger_OnTriggered;
		_prevCamSpeed = _cam.GetTrueCameraSpeed();
		_cam.CurrentCameraSpeed = 0;
	}

	private void Collectable_onCoinCollected()
	{
		// Counts only while the coins modal is active. With pre-increment the first coin sends 1
		// and, at the default target, the twelfth sends 12.
		if(collectCoinsModal.gameObject.activeSelf)
			collectCoinsModal.UpateCounter(++_coinsCount);
	}

	private void CollectCoinsModal_Closed()
	{
		collectCoinsModal.Successed -= CollectCoinsModal_Closed;
		Collectable.OnCoinCollected -= Collectable_onCoinCollected;
		_cam.CurrentCameraSpeed = _prevCamSpeed;
		coinsGate.rightQuad.position = coinsGate.rightTarget.position;
		coinsGate.leftQuad.position = coinsGate.leftTarget.position;

		coinsGate.trigger.Move();

		Character.Instance.yHardViewPortTop = _prevCharTopBorder;

		// Arming the dragons trigger here means its modal cannot open before the coins room is
		// done.
		collectDragonsTrigger.OnTriggered += CollectDragonsTriggerOnTriggered;
	}

	/// <summary>
	/// Public entry for the boxes room, with no subscriber in this script. The modal target is the
	/// number of boxes; for example, 4 boxes need 4 picks.
	/// </summary>
	public void DestroyBoxesModalTriggered()
	{
		Character.Instance.yHardViewPortTop = _newCharTopBorder;
		collectBoxesModal.Successed += OnBoxDestroyComplete;
		for (int i = 0; i < boxesToDestroy.Length; i++)
		{
			boxesToDestroy[i].OnObjectPicked += OnBoxDestroy;
		}
		collectBoxesModal.totalNumber = boxesToDestroy.Length;
		collectBoxesModal.gameObject.SetActive(true);
	}

	private void OnBoxDestroy(ComboBonusElement box)
	{
		// Unsubscribing per box keeps a second pick from the same box from counting twice.
		box.OnObjectPicked -= OnBoxDestroy;
		collectBoxesModal.UpateCounter(++_boxCount);
	}

	private void OnBoxDestroyComplete()
	{
		collectBoxesModal.Successed -= OnBoxDestroyComplete;
		// The tutorial object is destroyed, not just deactivated.
		Destroy(boxesTutorialObject);
		_cam.CurrentCameraSpeed = _prevCamSpeed;
		boxesGate.rightQuad.position = boxesGate.rightTarget.position;
		boxesGate.leftQuad.position = boxesGate.leftTarget.position;

		boxesGate.trigger.Move();

		Character.Instance.yHardViewPortTop = _prevCharTopBorder;
	}

	private void CollectBoxesCameraStopTrigger_OnTriggered()
	{
		collectBoxesCameraStopTrigger.OnTriggered -= CollectBoxesCameraStopTrigger_OnTriggered;
		_prevCamSpeed = _cam.GetTrueCameraSpeed();
		_cam.CurrentCameraSpeed = 0;
		// Called by name two seconds later, while sketch state 2 shows at once.
		Invoke("ShowBoxPickUp", 2f);

		tutorialSketch.gameObject.SetActive(true);
		tutorialSketch.ChangeState(2);
	}

	private void ShowBoxPickUp()
	{
		boxesRoomPickUpObject.SetActive(true);
	}

	private void WoodStopTriggerOnTriggered()
	{
		_prevCamSpeed = _cam.GetTrueCameraSpeed();
		_cam.CurrentCameraSpeed = 0;
		// The nth stop trigger to fire shows woodProceedTriggers[n-1]. The first shows index 0 and
		// moves the index to 1.
		woodProceedTriggers[_proceedTriggerIndex].gameObject.SetActive(true);
		_proceedTriggerIndex ++;
	}

	private void WoodProceedTriggerOnTriggered()
	{
		// Hides the proceed trigger that the last stop showed and resumes at the saved speed.
		woodProceedTriggers[_proceedTriggerIndex - 1].gameObject.SetActive(false);
		_cam.CurrentCameraSpeed = _prevCamSpeed;
	}

	private void CollectDragonsTriggerOnTriggered()
	{
		collectDragonsTrigger.OnTriggered -= CollectDragonsTriggerOnTriggered;
		collectOneDragonModal.Successed += CollectDragonsModal_Closed;
		collectOneDragonModal.gameObject.SetActive(true);
		Character.Instance.yHardViewPortTop = _newCharTopBorder;
	}

	private void CollectDragonsCameraStopTrigger_OnTriggered()
	{
		collectDragonsCameraStopTrigger.OnTriggered -= CollectDragonsCameraStopTrigger_OnTriggered;
		_prevCamSpeed = _cam.GetTrueCameraSpeed();
		_cam.CurrentCameraSpeed = 0;
	}

	private void OnDragonRescued(DragonCageState cageState)
	{
		// Any rescued dragon in the room completes the modal; the cage state is not checked.
		collectOneDragonModal.ModalDone();
	}

	private void CollectDragonsModal_Closed()
	{
		collectOneDragonModal.Successed -= CollectDragonsModal_Closed;

		_cam.CurrentCameraSpeed = _prevCamSpeed;
		dragonsGate.rightQuad.position = dragonsGate.rightTarget.position;
		dragonsGate.leftQuad.position = dragonsGate.leftTarget.position;

		dragonsGate.trigger.Move();

		Character.Instance.yHardViewPortTop = _prevCharTopBorder;
	}

	/// <summary>
	/// Always subscribed, so every sketch close, in any state, hides the sketch.
	/// </summary>
	private void TutorialSketchOnClosed()
	{
		tutorialSketch.gameObject.SetActive(false);
	}

	private void TutorialSketchOnClosedProceedMove()
	{
		// Removes itself so that only the first sketch close resumes the camera and the character.
		tutorialSketch.Closed -= TutorialSketchOnClosedProceedMove;
		_cam.CurrentCameraSpeed = _prevCamSpeed;
		Character.ProceedMove();
	}
}
