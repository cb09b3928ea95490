/*
 * Tilts rotationTransform with DOTween according to how far the character's local position moved
 * since the last check. StartRotation must be called first: it turns rotation on and records the
 * start position and the default rotation. CheckFlyDirectionRotation is meant to run each frame
 * and, after an up or down tilt, waits rotationDelayAfterInput before checking again. rotationVaue
 * is added to the quaternion's z component, not to an Euler angle, and each new tween first kills
 * the other two kinds if they are playing.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CharacterRotationController : MonoBehaviour {

	public CharacterRotationView characterRotationSettings;

	private float _deltaCounterForFlyRotation;
	private Vector3 _lastPositionForFlyRptation;
	private Quaternion _defaultRotation;
	private Tweener _rotationUpTweener, _rotationDownTweener, _rotationMidTweener;

	// Use this for initialization
	void Start () {
		_lastPositionForFlyRptation = Character.Instance.transform.localPosition;
	}

	public void CheckFlyDirectionRotation () {
		if (!characterRotationSettings.canMakeRotation)
			return;
		// During the delay set by RotationStarted the position is not sampled, so the next delta
		// covers the whole wait.
		if (_deltaCounterForFlyRotation > 0) {
			_deltaCounterForFlyRotation -= Time.deltaTime;
			return;
		}
		MakeRotation ();	
	}

	private void MakeRotation () {
		Vector2 dPosition = new Vector2 (Character.Instance.transform.localPosition.x - _lastPositionForFlyRptation.x, Character.Instance.transform.localPosition.y - _lastPositionForFlyRptation.y);
		float magnitudePosition = Vector2.Distance (Character.Instance.transform.localPosition, _lastPositionForFlyRptation);
		float localDpositionX = Character.Instance.transform.localPosition.x - _lastPositionForFlyRptation.x;
		_lastPositionForFlyRptation = Character.Instance.transform.localPosition;
		// X movement under minimalTransitionX, including any leftward move, returns to the default
		// tilt. With 0.3, an x delta of 0.2 goes back to the default. An x delta of 0.5 with
		// upward movement and a distance of at least 0.3 tilts up.
		if (localDpositionX < characterRotationSettings.minimalTransitionX) {
			_rotationMidTweener = SetRotation (_defaultRotation.z, _rotationUpTweener, _rotationDownTweener);
		} else {
			// This distance counts both axes, while the check above used x alone.
			if (magnitudePosition >= characterRotationSettings.minimalTransition) {
				if (dPosition.y > 0) {
					_rotationUpTweener = SetRotation (_defaultRotation.z + characterRotationSettings.rotationVaue, _rotationMidTweener, _rotationDownTweener);
					RotationStarted ();
				} else if (dPosition.y < 0) {
					_rotationDownTweener = SetRotation (_defaultRotation.z - characterRotationSettings.rotationVaue, _rotationMidTweener, _rotationUpTweener);
					RotationStarted ();
				} else {
					_rotationMidTweener = SetRotation (_defaultRotation.z, _rotationUpTweener, _rotationDownTweener);
				}
			} else {
				_rotationMidTweener = SetRotation (_defaultRotation.z, _rotationUpTweener, _rotationDownTweener);
			}
		}
		
	}

	void KillRotation (Tweener rotationTweener) {
		if (rotationTweener != null)
			if (rotationTweener.IsPlaying ())
				rotationTweener.Kill ();
	}

	private Tweener SetRotation (float newZrotation, params Tweener[] tweenersToKill) {
		for (int i = 0; i < tweenersToKill.Length; i++) {
			KillRotation (tweenersToKill[i]);
		}
		return characterRotationSettings.rotationTransform.DOLocalRotateQuaternion (new Quaternion (_defaultRotation.x, _defaultRotation.y, newZrotation, _defaultRotation.w), characterRotationSettings.rotationTime);
	}

	public void StartRotation () {
		characterRotationSettings.canMakeRotation = true;
		_lastPositionForFlyRptation = Character.Instance.transform.localPosition;
		_defaultRotation = characterRotationSettings.rotationTransform.localRotation;
	}

	void RotationStarted () {
		_deltaCounterForFlyRotation = characterRotationSettings.rotationDelayAfterInput;
	}
}


/// <summary>
/// Inspector-editable settings. canMakeRotation is hidden there and is set only by StartRotation.
/// </summary>
[Serializable] public class CharacterRotationView {
	public Transform rotationTransform;
	[HideInInspector] public bool canMakeRotation;
	public float rotationDelayAfterInput = 0.1f,
				minimalTransition = 0.3f,
				minimalTransitionX = 0.3f,
				rotationVaue = 0.15f,
				rotationTime = 0.2f;
}
