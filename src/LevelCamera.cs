/*
 * Drives the level camera. After the character's start state finishes, it moves the camera along
 * the points array, either linearly or by spline. Speed eases toward new values and gets a boost
 * as the character nears the right side of the view. It also reacts to static game events:
 * teleports insert a glide before the next path step, hits shake the camera, death moves it
 * halfway to the character and zooms in, revive restores the saved view, and level end zooms
 * toward a fixed size. Subscriptions last from OnEnable to OnDisable, and speed-up coefficients
 * are loaded from a SpeedUpSettings asset in Start and written back on disable.
 */
using DG.Tweening;
using System;
using System.Collections;

using UnityEngine;

public class LevelCamera : MonoBehaviour
{
    public float camZoomStandard;
    /// <summary>
    /// Waypoints for the path coroutines. The linear path reads each slot it reaches, so every slot
    /// must be assigned.
    /// </summary>
    public Transform[] points = new Transform[10];
    public float tweenSpeed = 5f;
    public float teleportTime = 1f;
    public float levelEndDuration = 2f;
    public Vector2 levelEndCameraOffset = new Vector2(0.1f, 0.5f);
    public float changeSpeedDuration = 1f;

    public Animator cameraAnimator;

    public bool moveByCurve = false;
    /// <summary>
    /// Index of the waypoint the linear path is heading to. A finished teleport resets it to the
    /// arrival point's index.
    /// </summary>
    private int _currentPoint = 0;
    /// <summary>
    /// Set by a teleport event. The linear path loop runs it to completion before its next step,
    /// and StartTeleporting clears it when done.
    /// </summary>
    private IEnumerator _teleportEnumerator = null;
    private Coroutine _cameraSpeedChange;
    private Vector3 _teleportVelocity = Vector3.zero;
    private float _currentCameraSpeed;
    /// <summary>
    /// Fraction added on top of the base speed. CheckSpeedUp sets it, and it is 0 while the
    /// character is left of speedUpBorder.
    /// </summary>
    private float _speedUpCoef;

    [Range(0f, 5f)]
    public float speedUpStartCoef = 0.5f;
    [Range(0f, 5f)]
    public float speedUpEndCoef = 1f;
    [Range(0f, 1f)]
    public float speedUpBorder = 0.3f;
    public SpeedUpSettings settingAsset;

    [HideInInspector]
    public Vector3 lastPositionBeforeRevive;
    private Camera _controlledCam;

    public float CurrentCameraSpeed
    {
        // Example: base 5 with a coefficient of 0.5 gives 5 + 2.5 = 7.5. The setter stores only
        // the base, so the boost is never folded into it.
        get { return _currentCameraSpeed + _currentCameraSpeed * _speedUpCoef; }
        set 
        {
            if(_currentCameraSpeed != value)
            {
                _currentCameraSpeed = value;
            }
        }
    }

    void OnEnable()
    {
        // Cached here because the zoom, death and fatality code all write to this child camera.
        _controlledCam = GetComponentInChildren<Camera>();
        SetCameraSizeDueToAspect();

        NewTeleport.OnTeleportEntered += OnEntered;
        CameraSpeedTrigger.OnCameraSpeedChanged += OnCameraSpeedChanged;
        CameraSpeedPickUp.OnCameraSpeedChanged += OnCameraSpeedChanged;
        CharacterStartState.OnStartStateFinished += OnStartStateFinished;

        Character.OnCharacterHitted += OnCharacterHitted;
        Character.OnCharacterDead += OnCharacterDead;

        LevelEndTriggerAnimation.OnLevelEndEntered += StartLevelEnd;
        // Removing before adding keeps a single OnCharacterRevived subscription even if OnEnable
        // runs again without OnDisable.
        GameMenuBehavior.OnHUDIsEnabled -= OnCharacterRevived;
        GameMenuBehavior.OnHUDIsEnabled += OnCharacterRevived;
    }
    void OnDisable()
    {
        NewTeleport.OnTeleportEntered -= OnEntered;
        CameraSpeedTrigger.OnCameraSpeedChanged -= OnCameraSpeedChanged;
        CameraSpeedPickUp.OnCameraSpeedChanged -= OnCameraSpeedChanged;
        CharacterStartState.OnStartStateFinished -= OnStartStateFinished;

        Character.OnCharacterHitted -= OnCharacterHitted;
        Character.OnCharacterDead -= OnCharacterDead;

        LevelEndTriggerAnimation.OnLevelEndEntered -= StartLevelEnd;
        GameMenuBehavior.OnHUDIsEnabled -= OnCharacterRevived;

        // Values tuned in the inspector during play are copied into the shared asset, so a later
        // Start reads them back.
        settingAsset.speedUpStartCoef = speedUpStartCoef;
        settingAsset.speedUpEndCoef = speedUpEndCoef;
        settingAsset.speedUpBorder = speedUpBorder;
    }

    private void Start()
    {
        // The setter stores tweenSpeed as the base speed; the speed-up coefficient is applied only
        // when the property is read.
        CurrentCameraSpeed = tweenSpeed;
        camZoomStandard = CameraSizeChanger.ConvertCameraSizeViaCurrentAspect(_controlledCam, _controlledCam.orthographicSize);
        Collectable.Refresh();

        speedUpStartCoef = settingAsset.speedUpStartCoef;
        speedUpEndCoef = settingAsset.speedUpEndCoef;
        speedUpBorder = settingAsset.speedUpBorder;
    }

    private void SetCameraSizeDueToAspect()
    {
        _controlledCam.orthographicSize = CameraSizeChanger.ConvertCameraSizeViaCurrentAspect(_controlledCam, _controlledCam.orthographicSize);
    }

    IEnumerator StartLiniarMoveByPath()
    {
        float distance = 0f;
        // The index advances only while a further point exists, so after reaching the last point
        // the loop keeps pulling the camera toward it until the coroutine is stopped.
        while (_currentPoint <= points.Length)
        {
            // A pending teleport glide runs to the end first and pauses path movement; it then
            // resets _currentPoint before the target is read.
            if (_teleportEnumerator != null)
            {
                yield return StartCoroutine(_teleportEnumerator);
            }
            Vector3 targetPos = new Vector3(points[_currentPoint].position.x, points[_currentPoint].position.y, transform.position.z);
            distance = Vector3.Distance(targetPos, transform.position);

            // MoveTowards caps each step at speed × deltaTime and never overshoots. For example,
            // 7.5 units/s over a 0.02 s frame moves 0.15 units.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, CurrentCameraSpeed * Time.deltaTime);
            // Within 0.5 units the target switches to the next point, so the camera cuts corners
            // slightly instead of stopping at each point.
            if (distance <= 0.5f && points.Length > _currentPoint + 1)
            {
                _currentPoint++;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Spline progress, passed by ref to Spline.MoveOnPath, so its value carries over between
    /// frames.
    /// </summary>
    float t = 0;
    IEnumerator StartCurvedMoveByPath()
    {

        // The curved path ends once the camera is within 0.5 units of the last point. Unlike the
        // linear path, it does not run queued teleports.
        while (Vector3.Distance(transform.position, points[points.Length - 1].position) > 0.5f)
        {

            transform.position = Spline.MoveOnPath(points, transform.position, ref t, CurrentCameraSpeed, 100f, EasingType.Linear);

            yield return null;
        }
    }

    IEnumerator StartTeleporting(Vector3 position, Transform point)
    {
        Vector3 targetPos = new Vector3(position.x, position.y, transform.position.z);
        // ViewportToWorldPoint(0.3) minus ViewportToWorldPoint(0.5) is minus 20% of the view
        // width. Subtracting it moves the camera right of the target, so the arrival point shows
        // at 30% of the width.
        Vector3 marginedPosition =
            new Vector3(targetPos.x - (Camera.main.ViewportToWorldPoint(new Vector3(0.3f, 0, 0)).x - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0)).x), targetPos.y, targetPos.z);
        // The distance is fixed before the loop, so a speed of distance / teleportTime makes the
        // glide last about teleportTime. For example, 10 units with a teleportTime of 1 s moves 10
        // units/s.
        float distance = Vector3.Distance(transform.position, marginedPosition);

        while (Vector3.Distance(transform.position, marginedPosition) >= 0.5f)
        {
            transform.position = Vector3.MoveTowards(transform.position, marginedPosition, distance / teleportTime * Time.deltaTime);
            yield return null;
        }

        // Snapping closes the gap of up to 0.5 units left by the loop before the character is
        // placed at the arrival point.
        transform.position = marginedPosition;
        FindObjectOfType<Character>().SetPosition(targetPos);

        // The linear path resumes from the arrival point's index in points.
        _currentPoint = Array.FindIndex(points, p => p == point);
        _teleportEnumerator = null;
    }

    public void StartLevelEnd()
    {
        StartLevelEnd(Character.Instance.transform.position);
    }

    private void StartLevelEnd(Vector3 position)
    {
        // Stopping every coroutine on this component ends path movement, teleports and speed
        // easing, so only the zoom moves the camera.
        StopAllCoroutines();
        StartCoroutine(StartZoom(position));
    }

    IEnumerator StartZoom(Vector3 targetPos)
    {
        float timer = 0;
        float progress = 0;
        // This is the z gap from the camera to the target, used as the depth for
        // ViewportToWorldPoint.
        float distance = targetPos.z - transform.position.z;

        while (progress < 1)
        {
            timer += Time.deltaTime;
            progress = Mathf.Clamp01(timer / levelEndDuration);

            // The lerp starts from the current size with a growing progress, so the change eases
            // out and reaches the converted size of 19 when progress hits 1.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, CameraSizeChanger.ConvertCameraSizeViaCurrentAspect(_controlledCam, 19f),
                progress);

            // pos is the shift that would put targetPos at viewport point levelEndCameraOffset;
            // (0.1, 0.5) puts the character at the left tenth, centred vertically. Each frame adds
            // progress times this fresh offset.
            Vector3 pos = targetPos - Camera.main.ViewportToWorldPoint(new Vector3(levelEndCameraOffset.x, levelEndCameraOffset.y, distance));

            transform.position = Vector3.Lerp(transform.position, transform.position + pos, progress);

            yield return null;
        }
    }

    private void OnEntered(Vector3 position, Transform point)
    {
        // The glide is only queued here; the linear path loop starts it on its next frame. While
        // the curved path runs, or no path runs, a teleport has no camera effect.
        _teleportEnumerator = StartTeleporting(position, point);
    }

    private void OnCameraSpeedChanged(float cameraSpeed, float speedChangeDuration)
    {
        // Stopping the previous easing keeps two coroutines from writing the speed at once.
        if (_cameraSpeedChange != null) StopCoroutine(_cameraSpeedChange);
        _cameraSpeedChange = StartCoroutine(CameraSpeedChange(cameraSpeed, speedChangeDuration));
    }

    private void OnCharacterHitted()
    {
        cameraAnimator.SetTrigger("Shake");
    }

    public void OnStartStateFinished()
    {

        if (moveByCurve)
        {
            StartCoroutine(StartCurvedMoveByPath());
        }
        else
        {
            StartCoroutine(StartLiniarMoveByPath());
        }
    }

    private void OnCharacterDead()
    {
        CanceleEveryCameraMoveOrZoomForDeathPresentation();
       
        // Position and size are saved before the death tweens start, so OnCharacterRevived can
        // restore them.
        lastPositionBeforeRevive = _controlledCam.transform.position;
        _zoomBeforeDeathAnimation = _controlledCam.orthographicSize;

        // Midpoint example: camera x 10 and character x 4 give 7.
        float newCameraPositionX = (Character.Instance.transform.position.x + lastPositionBeforeRevive.x) / 2;
        float newCameraPositionY = (Character.Instance.transform.position.y + lastPositionBeforeRevive.y) / 2;
        Vector3 middleBetweenCharacterAndCameraPos = new Vector3(newCameraPositionX, newCameraPositionY, lastPositionBeforeRevive.z);


        // Passing true to SetUpdate makes the move ignore Time.timeScale, so it runs even while
        // the game is paused.
        _controlledCam.transform.DOMove(middleBetweenCharacterAndCameraPos, Character.reviveAnimationsDuration).SetEase(Ease.Linear)
            .SetUpdate(UpdateType.Normal, true);

        SetZoomForDeathAnimation();
    }
    private void OnCharacterRevived(int hp)
    {
        // With hp at or below 0, the death view is left as it is.
        if(hp <= 0)
        {
            return;
        }

        _controlledCam.transform.position = lastPositionBeforeRevive;
        _controlledCam.orthographicSize = _zoomBeforeDeathAnimation;
        // Resumes a zoom tween that was paused when the character died.
        PauseProceedIfWasZoomTween(false);
    }

    private IEnumerator CameraSpeedChange(float cameraSpeed, float speedChangeDuration)
    {
        float speed = CurrentCameraSpeed;
        float timer = 0;
        while (timer < speedChangeDuration)
        {
            timer += Time.deltaTime;
            // Example: easing from 5 to 8 over 2 s gives 6.5 at 1 s. Mathf.Clamp01 stops the last
            // frame from overshooting.
            CurrentCameraSpeed = Mathf.Lerp(speed, cameraSpeed, Mathf.Clamp01(timer / speedChangeDuration));
            yield return null;
        }
        // With a duration of 0 or less the loop is skipped, and the speed jumps straight to the
        // target here.
        CurrentCameraSpeed = cameraSpeed;
    }

    public void CheckSpeedUp(Vector2 characterViewportPosition)
    {
        if(characterViewportPosition.x > speedUpBorder)
        {
            // Example: with a border of 0.3, start 0.5, end 1 and the character at 0.65, t = 0.35
            // / 0.7 = 0.5, giving a coefficient of 0.75. Just past the border it jumps from 0 to
            // the start value.
            _speedUpCoef = Mathf.Lerp(speedUpStartCoef, speedUpEndCoef, (characterViewportPosition.x - speedUpBorder)/(1 - speedUpBorder));
        }
        else
        {
            _speedUpCoef = 0f;
        }
    }

    public float GetTrueCameraSpeed()
    {
        // Returns the base speed, without the speed-up boost that CurrentCameraSpeed adds.
        return _currentCameraSpeed;
    }

    #region CAMERA ZOOM BEHAVIOR

    private Tweener _zoomTweener;
    private float _zoomBeforeDeathAnimation;
    /// <summary>
    /// The ref handle lets a caller keep its own tween. A tween still playing in it is killed
    /// first, and the new tween is written back into it.
    /// </summary>
    private void SetZoomWithTimeCore(ref Tweener zoomTweener, float newZoomSize, float time, bool isTimeScaleIndependend, AnimationCurve elapseCurve = null)
    {
        if(zoomTweener != null && zoomTweener.IsPlaying())
        {
            zoomTweener.Kill();
        }

        if(elapseCurve == null)
        {
            // Without a curve, the zoom eases linearly from start to end.
            elapseCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        }


        // The getter and setter lambdas let DOTween drive orthographicSize directly over the given
        // time.
        zoomTweener = DOTween.To(() => _controlledCam.orthographicSize, (float value) => _controlledCam.orthographicSize = value, newZoomSize, time)
                .SetUpdate(UpdateType.Normal, isTimeScaleIndependend).SetEase(elapseCurve);
    }

    public void SetZoomWithTime(float newZoomSize, float time, bool isTimeScaleIndependend = false)
    {
        SetZoomWithTimeCore(ref _zoomTweener, newZoomSize, time, isTimeScaleIndependend);
    }

    public void SetZoomWithTime(float newZoomSize, float time, AnimationCurve elapseCurve, bool isTimeScaleIndependend = false)
    {
        SetZoomWithTimeCore(ref _zoomTweener, newZoomSize, time, isTimeScaleIndependend, elapseCurve);
    }

    public void SetZoomWithTimeWithConvertingDueToScreenAspect(float newZoomSize, float time, bool isTimeScaleIndependend = false)
    {

        // Converts the size for the current aspect before tweening, matching how OnEnable sets the
        // starting size.
        float autoConvertedCameraZoom = CameraSizeChanger.ConvertCameraSizeViaCurrentAspect(_controlledCam, newZoomSize);

        SetZoomWithTime(autoConvertedCameraZoom, time, isTimeScaleIndependend);
    }

    private void PauseProceedIfWasZoomTween(bool isMakePause)
    {
        // Pausing affects only a tween that is playing, while resuming calls Play in any case.
        if (_zoomTweener != null)
        {
            if (isMakePause)
            {
                if (_zoomTweener.IsPlaying())
                {
                    _zoomTweener.Pause();
                }
            }
            else
            {
                _zoomTweener.Play();
            }
        }
    }

    private void SetZoomForDeathAnimation()
    {
        PauseProceedIfWasZoomTween(true);

        // A throwaway handle leaves _zoomTweener alone so it can be resumed on revive. The death
        // zoom itself is not tracked; for example, size 10 zooms to about 7.69.
        Tweener placeHolderTweener = null;

        SetZoomWithTimeCore(ref placeHolderTweener, _zoomBeforeDeathAnimation / 1.3f, Character.reviveAnimationsDuration,
            true);
    }

    #endregion

    #region CAMERA FATALITY BEHAVIOR

    Tweener _moveTofatalityTwiiner;

    private void CanceleEveryCameraMoveOrZoomForDeathPresentation()
	{
        if(_moveTofatalityTwiiner != null)
		{
            _moveTofatalityTwiiner.Kill();
		}
    }

    public void SetCameraForFatality(FatalityPresentation presentation, Vector3 fatalitypos)
	{       
		if (presentation.cameraMoveValue != 0)
		{
            // The target is the fatality point in camera space plus the camera's local offset,
            // scaled by cameraMoveValue. For example, 4 units right with a local x of 2 and a
            // value of 0.5 gives 3.
            float x = (_controlledCam.transform.InverseTransformPoint(fatalitypos).x + _controlledCam.transform.localPosition.x) * presentation.cameraMoveValue;
            float y = (_controlledCam.transform.InverseTransformPoint(fatalitypos).y + _controlledCam.transform.localPosition.y) * presentation.cameraMoveValue;
            Vector3 endValue = new Vector3(x, y, _controlledCam.transform.position.z);

            if (_moveTofatalityTwiiner != null && _moveTofatalityTwiiner.IsPlaying())
            {
                _moveTofatalityTwiiner.Kill();
            }

            // It moves there over half of zoomTimeLength and yoyos back once, so the round trip
            // takes the full zoomTimeLength.
            _moveTofatalityTwiiner = _controlledCam.transform.DOLocalMove(endValue, presentation.zoomTimeLength / 2).
                SetLoops(2, LoopType.Yoyo).
                SetUpdate(UpdateType.Normal, false).SetAutoKill();
        }

        if (presentation.zoomValue != 0)
        {
            // Shrinks the size by the zoomValue fraction along the presentation's curve; for
            // example, size 10 with 0.2 gives 8. It replaces any running _zoomTweener.
            SetZoomWithTime(_controlledCam.orthographicSize - presentation.zoomValue * _controlledCam.orthographicSize,
                presentation.zoomTimeLength, presentation.zoomCurve);
        }

	}

    #region DOTWEEN HELPERS

    /// <summary>
    /// Reads the camera's orthographic size, the counterpart of appyCameraZoom.
    /// </summary>
    private float processCameraZoom()
    {
        return _controlledCam.orthographicSize;
    }

    private void appyCameraZoom(float value)
    {
        _controlledCam.orthographicSize = value;
    }

    #endregion
    #endregion
}
