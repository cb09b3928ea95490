/*
 * Moves a group of enemies along a path once the camera's trigger reaches it, and gives the last
 * one to fall a finishing move. Path points are read as world positions once in Start. The move is
 * speed based along a Catmull-Rom curve, and the group deactivates at its end.
 */
using DG.Tweening;
using UnityEngine;

public class WaveController : MonoBehaviour
{
	public float moveSpeed = 10f;
	public Transform[] pathPoints;
	private Vector3[] _pathPoints;

	private BoxCollider2D _colliderTrigger;
	private MonkeyBehaviour[] _monkeys;

	private Tween _moveByPath;

	public float icedDuration = 1f;

	private bool _fatalityInited;

	private int _deathCounter;

	void OnEnable()
	{
		_monkeys = GetComponentsInChildren<MonkeyBehaviour>();
		InitFatality();
	}

	void OnDisable()
	{
	}

	// Use this for initialization
	void Start()
	{
		_colliderTrigger = GetComponent<BoxCollider2D>();

		_pathPoints = new Vector3[pathPoints.Length];
		for (int i = 0; i < pathPoints.Length; i++)
		{
			if (pathPoints[i])
			{
				_pathPoints[i] = pathPoints[i].position;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("MainCamera"))
		{
			// Disabling the collider makes the move start only once.
			_colliderTrigger.enabled = false;
			StartMove();
		}
	}

	public void StartMove()
	{
		_moveByPath = transform.DOPath(_pathPoints, moveSpeed, PathType.CatmullRom, PathMode.Sidescroller2D, 10,
				Color.green)
			.SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(() => { gameObject.SetActive(false); });
	}

	private void InitFatality()
	{
		if (_fatalityInited) return;
		_fatalityInited = true;

		// Groups of fewer than four never get the finishing move; the flag still blocks a second
		// subscription when the object is re-enabled.
		if (_monkeys.Length < 4) return;

		//listen for monkeys death
		for (int i = 0; i < _monkeys.Length; i++)
		{
			_monkeys[i].OnObjectPicked += OnMonkeyDeath;
		}
	}

	void OnMonkeyDeath(ComboBonusElement monkey)
	{
		// Each enemy unsubscribes on its own death, so the count reaches the group size exactly
		// when the last one falls, and that one performs the move.
		monkey.OnObjectPicked -= OnMonkeyDeath;

		_deathCounter++;

		if (_deathCounter == _monkeys.Length)
		{
			monkey.GetComponent<MonkeyBehaviour>().MakeFatality();
		}
	}
}
