/*
 * Runs the snake boss fight as a chain of trigger-driven phases. The appear trigger stops the
 * camera, brings the body on screen and breaks the barricade. It then parents the boss to the
 * camera and starts timed health drops and repeating waves of patterns fired from the cannon. The
 * stop trigger halts both loops and dashes the body away. The second-phase trigger freezes the
 * camera and sends the body across the screen along each trajectory in turn. Eating a fireball or
 * a monkey pauses the crossing while the tail shrinks or grows, and an empty tail ends the fight.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SnakeBossScript : MonoBehaviour
{
	public Transform body;

	public TriggerObject appearTrigger;
	public Transform appearOnScreenPoint;

	public LevelCamera mainCamera;
	public Transform cameraParent;
	private float _camPrevSpeed;
	public IceBallPickUp weaponPrefab;
	public float weaponGiveCooldown = 20;
	private IEnumerator _thirdPhaseWeaponGiving;
	public LifePlus healthPlusPrefab;
	public float healthGiveCooldown = 25;
	public int health = 100;
	public TriggerObject[] damageListeners;
	public Animator snakeHeadAnimator;

	private IEnumerator _healthGive;

	public Transform cannonObject;
	[Header("First Phase")] public float firstPhaseShootingDelay = 2;
	public Transform[] patterns;
	public float patternCoolDown = 3;
	private IEnumerator _thirdPhaseLoop;
	public float timeBetweenWaves = 4;
	public float waveSpeed = 15;
	public int patternsInOneWave = 4;

	public TriggerObject stopFirstPhaseTrigger;
	public SpikesAndWoodBarikade spikesAndWoodBarikade;

	[Header("Second Phase")] public TriggerObject startSecondPhaseTrigger;
	public GameObject bossHpCounter;
	public SnakeBossTrajectory[] snakeBossTrajectories;
	public float secondPhaseMoveByTrajectrorySpeed = 50;
	public float secondPhaseMoveByTrajectroryCooldown = 5;
	public float secondPhaseMoveWaitTime = 0.5f;
	public float secondPhaseWaitAfterStartTrajectryBeforeMonkeyStart = 2f;
	public PlacersSpawner placersSpawner;
	public SnakeBossTail tail;
	public GameObject deathSoundSource;
	private bool _isThirdPhaseStarted;

	/// <summary>
	/// The static MonkeyPlacer events are removed before being added, so re-enabling never leaves a
	/// second subscription; the HP counter stays hidden until the second phase.
	/// </summary>
	void OnEnable()
	{
		this.appearTrigger.OnTriggered += AppearTrigger_OnTriggered;
		this.stopFirstPhaseTrigger.OnTriggered += StopFirstPhaseTrigger_OnTriggered;
		this.startSecondPhaseTrigger.OnTriggered += StartSecondPhaseTrigger_OnTriggered;
		MonkeyPlacer.FireBallEatten -= OnFireballEatten;
		MonkeyPlacer.FireBallEatten += OnFireballEatten;
		tail.SegementDestroyed += TailOnSegementDestroyed;
		MonkeyPlacer.MonkeyEaten -= OnMonkeyEatten;
		MonkeyPlacer.MonkeyEaten += OnMonkeyEatten;
		tail.SegementAdded += TailOnSegementAdded;
		bossHpCounter.SetActive(false);
		tail.SegementsEnded += Tail_SegementsEnded;
	}

	void OnDisable()
	{
		this.appearTrigger.OnTriggered -= AppearTrigger_OnTriggered;
		this.stopFirstPhaseTrigger.OnTriggered -= StopFirstPhaseTrigger_OnTriggered;
		this.startSecondPhaseTrigger.OnTriggered -= StartSecondPhaseTrigger_OnTriggered;
		MonkeyPlacer.FireBallEatten -= OnFireballEatten;
		tail.SegementDestroyed -= TailOnSegementDestroyed;
		MonkeyPlacer.MonkeyEaten -= OnMonkeyEatten;
		tail.SegementAdded -= TailOnSegementAdded;
		tail.SegementsEnded -= Tail_SegementsEnded;
	}

	private void AppearTrigger_OnTriggered()
	{
		appearTrigger.gameObject.SetActive(false);
		this.AppearOnScreen();
	}

	/// <summary>
	/// The camera speed is saved before stopping so it can be restored later; negating the x scale
	/// mirrors the body.
	/// </summary>
	private void AppearOnScreen()
	{
		this._camPrevSpeed = this.mainCamera.GetTrueCameraSpeed();
		this.mainCamera.CurrentCameraSpeed = 0;

		body.localScale = new Vector3(-body.localScale.x, body.localScale.y, body.localScale.z);
		body.DOMove(appearOnScreenPoint.position, 1f);

		StartCoroutine(StartFirstPhase());
	}

	IEnumerator StartFirstPhase()
	{
		yield return new WaitForSeconds(0.7f);

		ExplodeBaricade();

		yield return new WaitForSeconds(0.3f);

		// Viewport y 0.5 is the vertical centre of the screen. The body reaches it in two thirds
		// of the delay, e.g. 1.33 s of 2 s, then rests until the full delay has passed.
		float yPos = Camera.main.ViewportToWorldPoint(new Vector2(0, 0.5f)).y;
		Vector3 moveTo = new Vector3(body.transform.position.x, yPos);

		body.DOMove(moveTo, firstPhaseShootingDelay * 2f / 3f);

		yield return new WaitForSeconds(firstPhaseShootingDelay);
		// Parenting to the camera holder makes the boss scroll with the camera once its speed is
		// restored, and the cannon follows the boss.
		this.transform.SetParent(this.cameraParent);
		this.mainCamera.CurrentCameraSpeed = _camPrevSpeed;
		this.cannonObject.SetParent(transform);

		this._healthGive = GiveHealthCycle();
		StartCoroutine(this._healthGive);
		StartCoroutine(StartThirdPhase());
	}

	/// <summary>
	/// Loops until stopped; the first pickup appears only after one full cooldown.
	/// </summary>
	IEnumerator GiveHealthCycle()
	{
		while (true)
		{
			yield return new WaitForSeconds(healthGiveCooldown);
			Instantiate(this.healthPlusPrefab.gameObject, this.cannonObject.position, Quaternion.identity);
		}
	}

	void ExplodeBaricade()
	{
		if (spikesAndWoodBarikade.spikeWoods != null)
		{
			for (int i = 0; i < spikesAndWoodBarikade.spikeWoods.Length; i++)
			{
				if (spikesAndWoodBarikade.spikeWoods[i])
				{
					spikesAndWoodBarikade.spikeWoods[i].DestroyMe();
				}
			}
		}

		if (spikesAndWoodBarikade.woodPlanks != null)
		{
			for (int i = 0; i < spikesAndWoodBarikade.woodPlanks.Length; i++)
			{
				if (spikesAndWoodBarikade.woodPlanks[i])
				{
					spikesAndWoodBarikade.woodPlanks[i].DestroyMe();
				}
			}
		}
	}

	IEnumerator StartThirdPhase()
	{
		// A zero-second wait defers the loop start to a later frame.
		yield return new WaitForSeconds(0);
		this._thirdPhaseLoop = ThirdPhaseLoop();
		StartCoroutine(this._thirdPhaseLoop);
		_isThirdPhaseStarted = true;
	}

	IEnumerator ThirdPhaseLoop()
	{
		Camera mainCam = Camera.main;

		int patternsInWaveCounter = 0;

		while (true)
		{
			// The wave counter is not reset on each pass, so waves can span the end of the array.
			// With five patterns and four per wave, the long pause follows patterns 0 to 3, then
			// 4, 0, 1 and 2.
			for (int i = 0; i < patterns.Length; i++)
			{
				yield return new WaitForSeconds(this.patternCoolDown);
				GameObject pattern = Instantiate(this.patterns[i].gameObject,
					this.cannonObject.position, Quaternion.identity);
				// Viewport x of -1 lies a full screen width left of the left edge. The move is
				// speed based, so waveSpeed is in units per second, and each pattern is destroyed
				// after three cooldowns wherever it is.
				float endX = mainCam.ViewportToWorldPoint(new Vector3(-1, 0)).x;
				pattern.transform.DOMoveX(endX, waveSpeed).SetEase(Ease.Linear).SetSpeedBased(true);
				Destroy(pattern, patternCoolDown * 3);

				if (++patternsInWaveCounter == patternsInOneWave)
				{
					yield return new WaitForSeconds(timeBetweenWaves);
					patternsInWaveCounter = 0;
				}
			}
		}
	}

	void StopFirstPhaseTrigger_OnTriggered()
	{
		// Unsubscribing here makes this run only once; the body then dashes 25 units right with an
		// accelerating ease.
		this.stopFirstPhaseTrigger.OnTriggered -= StopFirstPhaseTrigger_OnTriggered;
		StopCoroutine(this._healthGive);
		StopCoroutine(this._thirdPhaseLoop);
		_preSpeedUpPosition = body.localPosition;
		body.DOLocalMove(new Vector3(_preSpeedUpPosition.x + 25, _preSpeedUpPosition.y, _preSpeedUpPosition.z), .6f)
			.SetEase(Ease.InExpo).OnComplete(OnSpeedUpEnd);
	}

	/// <summary>
	/// Hides and resets the body, detaches the boss from the camera and parks it at the first
	/// trajectory's start, undoing the earlier mirror.
	/// </summary>
	void OnSpeedUpEnd()
	{
		body.gameObject.SetActive(false);
		body.localPosition = _preSpeedUpPosition;
		transform.SetParent(null);
		body.position = snakeBossTrajectories[0].startPoint.position;
		body.localScale = new Vector3(-body.localScale.x, body.localScale.y, body.localScale.z);
	}

	void StartSecondPhaseTrigger_OnTriggered()
	{
		this.startSecondPhaseTrigger.OnTriggered -= StartSecondPhaseTrigger_OnTriggered;
		this._camPrevSpeed = this.mainCamera.GetTrueCameraSpeed();
		this.mainCamera.CurrentCameraSpeed = 0;
		// The offset behaviour is switched off and reset so the camera holds still while the
		// trajectories cross the screen; Death turns it back on.
		this.cameraParent.GetComponent<CameraOffsetBehavior>().enabled = false;
		this.cameraParent.GetComponent<CameraOffsetBehavior>().ResetPosition();

		_trajectoryMovementEnumerator = TrajectoryMove();
		StartCoroutine(_trajectoryMovementEnumerator);
		// show health count
		bossHpCounter.SetActive(true);
		// Seeds the counter with the present segment count.
		bossHpCounter.GetComponent<SnakeBossHpCounter>().SnakeBossTailOnSegmentsNumberChanged(tail.SegmentsNumber);
	}

	Tweener _trajectoryMovement;
	private Vector3 _preSpeedUpPosition;

	IEnumerator _trajectoryMovementEnumerator;

	// travel by trajectory logic 
	IEnumerator TrajectoryMove()
	{
		// reset snake position
		int index = 0;
		while (true)
		{
			// Kills a crossing that is still playing before the body jumps to the next start.
			StopTrajectoryMove();
			// select current trajectory
			body.position = snakeBossTrajectories[index].startPoint.position;
			// look to current finish pont
			Vector3 vectorToTarget = snakeBossTrajectories[index].finishPoint.position - body.position;
			// Atan2 gives the heading in degrees about the z axis, e.g. a target straight above
			// the start yields 90.
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x)*Mathf.Rad2Deg;

			Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
			body.rotation = q;
			// show alarm at start of trajectory
			snakeBossTrajectories[index].ShowAlarmSign(secondPhaseMoveWaitTime);
			// The body stays hidden through the alarm and appears only when the move starts; the
			// index wraps to zero after the last trajectory.
			yield return new WaitForSeconds(secondPhaseMoveWaitTime);
			body.gameObject.SetActive(true);
			_trajectoryMovement =
				body.DOMove(snakeBossTrajectories[index].finishPoint.position, secondPhaseMoveByTrajectrorySpeed)
					.SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(OnTrajectoryEnd);

			if (++index == snakeBossTrajectories.Length)
				index = 0;
			// animation and monkey after it
			StartCoroutine(StartMonkey());
			yield return new WaitForSeconds(secondPhaseMoveByTrajectroryCooldown);
			// A pause set by eating is cleared only in OnTrajectoryEnd, so the next crossing waits
			// until the current one has finished.
			while (_isPausedForDestroySegment)
				yield return null;
		}
	}

	void OnTrajectoryEnd()
	{
		body.gameObject.SetActive(false);
		if (_isPausedForDestroySegment)
		{
			_isPausedForDestroySegment = false;
		}
	}

	void StopTrajectoryMove()
	{
		if (_trajectoryMovement != null && _trajectoryMovement.IsPlaying())
			_trajectoryMovement.Kill();
	}

	// destroying snake segment 
	void OnFireballEatten()
	{
		// Pauses the crossing while the tail shrinks, and TailOnSegementDestroyed resumes it after
		// the slide. Removing the last segment raises SegementsEnded instead, which leads to
		// Death.
		_isPausedForDestroySegment = true;
		_trajectoryMovement.Pause();
		tail.DestroySegment();
	}

	void TailOnSegementDestroyed()
	{
		_trajectoryMovement.Play();
	}

	IEnumerator StartMonkey()
	{
		yield return new WaitForSeconds(secondPhaseWaitAfterStartTrajectryBeforeMonkeyStart);
		// No monkey spawns if eating has started a pause during the wait.
		if (!_isPausedForDestroySegment)
		{
			placersSpawner.SpawnMonkey();
		}
	}

	// add segment

	private bool _isPausedForDestroySegment = false;

	void OnMonkeyEatten()
	{
		// Mirrors the fireball case but grows the tail; at the maximum, the tail reports
		// completion at once.
		_isPausedForDestroySegment = true;
		_trajectoryMovement.Pause();
		tail.AddSegment();
	}

	void TailOnSegementAdded()
	{
		_trajectoryMovement.Play();
	}

	void Tail_SegementsEnded()
	{
		// Unsubscribing first makes Death run only once.
		tail.SegementsEnded -= Tail_SegementsEnded;
		Death();
	}

	void Death()
	{
		StopTrajectoryMove();
		UserMissionManager.CountMonkeyKilled(AbilityManager.ActiveAbilities.None);
		this.cameraParent.GetComponent<CameraOffsetBehavior>().enabled = true;
		this.bossHpCounter.SetActive(false);
		WaitDeathAnimation();
	}

	void WaitDeathAnimation()
	{
		// Waits for the first state-exit behaviour on the head animator to report that the die
		// state has finished. Without one, the fight ends at once, with no die trigger or sound.
		AnimatorOnStateExitSendMessage[] animationCallbacks = snakeHeadAnimator.GetBehaviours<AnimatorOnStateExitSendMessage>();
		if (animationCallbacks != null && animationCallbacks.Length > 0)
		{
			AnimatorOnStateExitSendMessage callback = animationCallbacks[0];
			callback.StateFinished += AfterDeathAnimation;
			deathSoundSource.SetActive(true);
			snakeHeadAnimator.SetTrigger("die");
		}
		else
		{
			AfterDeathAnimation();
		}
	}

	void AfterDeathAnimation()
	{
		// Deactivating the boss also stops its coroutines, including the trajectory loop. The
		// camera gets back the speed saved when the second phase started.
		this.gameObject.SetActive(false);
		this.mainCamera.CurrentCameraSpeed = _camPrevSpeed;
	}
}
