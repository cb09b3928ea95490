/*
 * Tweens a transform with DOTween, either rotating it around z or moving it to tweenGoal. The
 * looping mode picks the loop count and loop type, and flags decide when the gate sound plays. In
 * closeOpenGates mode each finished move calls GoMove again, so the object swings between
 * tweenGoal and its start position and toggles damageObject. isMoving is set when a tween starts
 * and cleared when it completes, which lets ObjectMoveTrigger skip busy objects.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class ObjectMove : MonoBehaviour {

	public enum MovementType   {rotateBySpeed, moveToGoal}
	public enum LoopingType  {forever, once, backAndForth, closeOpenGates}

	#region VARIABLES
	public bool playNoSound;
	public bool playOnlyWhenOpenGate;
	public bool playWhenCloseAndOpenGate;
	
	 /// <summary>
	 /// Set to false when either gate-sound flag is set, which silences the plain sound on
	 /// completion.
	 /// </summary>
	 private bool defaultPlay = true;
	 private bool readyPlayOpenGate;
	 private bool disablePlay;
	

	public MovementType movementType;
	public LoopingType loopingType;
	DG.Tweening.LoopType doTweenLoopType;
	DG.Tweening.RotateMode doTweenRotateType = RotateMode.FastBeyond360;
	public Ease doTweenEase = Ease.Linear;
	public bool waitForTrigger;
	public float speed = 10;
	public float time = 1;	//Time or Interval time for rotation
	[Tooltip("Time for return")]
	public float returnTime=1;
	public float startDelay;
	public int customLoopNumber;

	public Transform tweenObject;
	public Transform tweenGoal;

	/// <summary>
	/// Captured in Start; in closeOpenGates mode every odd move returns here.
	/// </summary>
	private Vector3 _startPosition;

	public AudioAttributeClass gateClose;
	
	
	private AudioSource audioSorce;

	[HideInInspector]
	public bool isMoving;
	private float _myTime;
	
	public DamageDealOnCollision damageObject;
	#endregion VARIABLES


	// Use this for initialization
	private void Start () {
		_myTime = time;
		if(tweenObject)
		_startPosition = tweenObject.position;

		if(playOnlyWhenOpenGate || playWhenCloseAndOpenGate)
		defaultPlay = false;

		audioSorce = GetComponent<AudioSource>();

		if(!audioSorce)
		audioSorce = gameObject.AddComponent<AudioSource>();

		// This single source plays gateClose.clip for every sound this component makes; one is
		// added if the object has none.
		audioSorce.clip = gateClose.clip;

		if(!waitForTrigger)	
		GoMove();
	}

	private void OnTweenComplete()
	{
		if(isMoving)
		isMoving = false;

		// Gate mode plays its own sound below, so these general rules skip it. With
		// playWhenCloseAndOpenGate, the first completion plays and arms readyPlayOpenGate. The
		// next start then plays and sets disablePlay, which blocks this branch from then on.
		if(!playNoSound && loopingType != LoopingType.closeOpenGates)
		{
		if(playWhenCloseAndOpenGate && !disablePlay)
		{
		audioSorce.Play ();
		readyPlayOpenGate = true;
		}
		else if(defaultPlay)
		audioSorce.Play();
		}

		if(loopingType == LoopingType.closeOpenGates)
		{
			// _gateMoveCount has already been incremented, so an odd count means the move that
			// just ended went to tweenGoal; the sound plays on each arrival there.
			if(_gateMoveCount%2 != 0)
			{
				audioSorce.Play ();
			}
			GoMove ();
		}

	}

	private void OnTweenStart()
	{
		if(!isMoving)
		{
		isMoving = true;

		if(!playNoSound)
		{
			if(playOnlyWhenOpenGate)
			audioSorce.Play ();
			else if(readyPlayOpenGate){
			audioSorce.Play ();
			disablePlay = true;
			}
		}
		}
	}

	public void GoMove ()
	{
		if(tweenObject == null)
		tweenObject = transform;

		Vector3 goal = new Vector3();
		int myLoopQnty = 1;
		bool relative = true;
		TweenCallback onTwStart = OnTweenStart;
		TweenCallback onTwComplete = OnTweenComplete;

		switch(loopingType)
		{
		case LoopingType.once:
			myLoopQnty = 1;
			doTweenLoopType = LoopType.Restart;
			break;
		case LoopingType.forever:
			// -1 loops forever. Incremental adds each cycle's change again, so a rotation keeps
			// turning instead of snapping back.
			myLoopQnty = -1;
			doTweenLoopType = LoopType.Incremental;
			break;
		case LoopingType.backAndForth:
			myLoopQnty = -1;
			doTweenLoopType = LoopType.Yoyo;
			break;
		case LoopingType.closeOpenGates:
			myLoopQnty = 1;
			doTweenLoopType = LoopType.Restart;
			break;
		}

		// Any nonzero customLoopNumber overrides the count, including -1 for infinite.
		if(customLoopNumber != 0)
		{
			myLoopQnty = customLoopNumber;
		}

		switch(movementType)
		{
		case MovementType.moveToGoal:
		{
			goal = tweenGoal.position;//goal position
				if(loopingType == LoopingType.closeOpenGates)
				{
				GateLoop (myLoopQnty, onTwStart, onTwComplete);
				return;
				}

				tweenObject.DOMove(goal,_myTime)
				.SetEase (doTweenEase)
				.SetDelay (startDelay)
				.SetLoops (myLoopQnty, doTweenLoopType)
				.OnStart (onTwStart)
				.OnComplete (onTwComplete);
			break;
		}

		case MovementType.rotateBySpeed:
		{
			goal = new Vector3(0, 0, speed);//rotation speed
			// Rotates by speed degrees, relative to the current angle, over time seconds; speed
			// 360 with time 1 gives one turn per second.
			tweenObject.DORotate(goal, time/*time for one complete 360 cycle*/
				, doTweenRotateType)
				.SetEase(doTweenEase)
				.SetDelay (startDelay)
				.SetLoops (myLoopQnty, doTweenLoopType)
				.SetRelative (relative)
				.OnStart (onTwStart)
				.OnComplete (onTwComplete);
			break;
		}

		}

	}

	private void GateLoop(int myLoopsQnty, TweenCallback onTwStart, TweenCallback onTwComplete)
	{
		Vector3 goal = new Vector3 ();
		// Even counts move to tweenGoal over time with damage on; odd counts return over
		// returnTime with damage off. Count 0 goes out, count 1 comes back, and count 2 goes out
		// again.
		if(_gateMoveCount%2 == 0)
		{
			goal = tweenGoal.position;
			_myTime = time;
			if(damageObject)
				damageObject.gameObject.SetActive (true);
		}
		else
		{
			goal = _startPosition;
			_myTime = returnTime;
			if(damageObject)
				damageObject.gameObject.SetActive (false);
		}

		
		tweenObject.DOMove(goal,_myTime)
		.SetEase (doTweenEase)
		.SetDelay (startDelay)
		.SetLoops (myLoopsQnty, doTweenLoopType)
		.OnStart (onTwStart)
		.OnComplete (onTwComplete);

		_gateMoveCount++;
	}

	private int _gateMoveCount;

}
