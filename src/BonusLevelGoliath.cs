/*
 * Runs the boss's first phase and hands off to the bomber. After the character flies up, the body
 * moves to the first standing point and pattern shooting starts. Each PatternDone advances two
 * counters: after a point's numberOfPatterns the body moves to the other point, and after
 * numberOfPatternsBeforeRetreat patterns it pauses shooting, retreats and launches the bomber.
 * When the bomber lands, the body returns to a point and shooting resumes.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class BonusLevelGoliath : MonoBehaviour
{
    [Header("First Phase")]
    public Transform body;
    public GoliathAnimator goliathAnimator;
    public GoliathGeneralAnimator generalAnimator;
    [Space(6)]
    public PointForStandingAndPatternShooting leftPoint;
    public PointForStandingAndPatternShooting rightPoint;
    PointForStandingAndPatternShooting[] firstPhaseCorePoints;
    PointForStandingAndPatternShooting _currentPoint;
    public Transform firstPhaseRetreatPoint;

    public AudioClip moveSound;
    public MixerGroupAttributeClass mixerGroup;

    public BonusLevelCannonsShooter shooterController;

    [Header("Second Phase")]
    public BonusLevelBomber bomber;

    int _pointIndex;

    int _patternsCounterForMovingPoints;
    int _patternsCounterForRetreat;
    public int numberOfPatternsBeforeRetreat = 6;
    [Space(12)]

    public float moveOnScreenTimeTime = 3f;
    public float coreMoveFromPointTime = 1f;
    public float retreatMoveSpeed = 12f;
    public float retreatedPause = 1f;

    void Start()
    {
        firstPhaseCorePoints = new PointForStandingAndPatternShooting[] { leftPoint, rightPoint };
        bomber.gameObject.SetActive(false);
        // Parks the bomber, hidden, at the retreat point so its sortie starts from there.
        bomber.SetNePosition(firstPhaseRetreatPoint);
    }

    void Update()
    {

    }

    void OnEnable()
    {
        Character.CharacterFlyedUp -= Character_CharacterFlyedUp;
        Character.CharacterFlyedUp += Character_CharacterFlyedUp;

        shooterController.PatternDone += ShooterController_PatternDone;
    }

    void OnDisable()
    {
        Character.CharacterFlyedUp -= Character_CharacterFlyedUp;

        shooterController.PatternDone -= ShooterController_PatternDone;
    }

    void Character_CharacterFlyedUp()
    {
        MoveOnScreen(AfterAppearOnScreen);
    }

    void AfterAppearOnScreen()
    {
        shooterController.StartShootingPatterns();
    }
    
    void MoveOnScreen(TweenCallback callback)
    {
        MoveBodyToPoint(firstPhaseCorePoints[_pointIndex].pointTransform, moveOnScreenTimeTime, callback);
        _currentPoint = firstPhaseCorePoints[_pointIndex];
        // The next cycled move goes to the other point; an index of 2 wraps to 0 in
        // MoveToNextPointCycled.
        _pointIndex++;
    }
    
    void MoveToNextPointCycled()
    {
        if (_pointIndex >= firstPhaseCorePoints.Length)
            _pointIndex = 0;

        generalAnimator.Scream();
        
        MoveBodyToPoint(firstPhaseCorePoints[_pointIndex].pointTransform, coreMoveFromPointTime, null);

        _currentPoint = firstPhaseCorePoints[_pointIndex];

        _pointIndex++;
    }

    void MoveBodyToPoint(Transform point, float time, TweenCallback callBack)
    {
        PlaySoundAtPoint(moveSound);
        // Faces left when the target lies to the left of the body.
        goliathAnimator.GoToDirection(point.position.x < body.position.x);
        body.DOMove(point.position, time).SetEase(Ease.InOutExpo).OnComplete(()=>StopAndCallCallback(callBack));
    }

    void StopAndCallCallback(TweenCallback callBack)
    {
        goliathAnimator.StopMove();

        if (callBack != null)
            callBack();
    }

    void ShooterController_PatternDone()
    {
        // Compares against count - 1 because the counter is raised after the check; with 6, the
        // sixth PatternDone triggers the retreat.
        if (_patternsCounterForRetreat >= numberOfPatternsBeforeRetreat - 1)
        {
            _patternsCounterForRetreat = 0;
            _patternsCounterForMovingPoints = 0;
            shooterController.PausePatternShooting(true);
            RetreatToPoint();
        }
        else
        {
            _patternsCounterForRetreat++;
            if (_patternsCounterForMovingPoints >= _currentPoint.numberOfPatterns - 1)
            {
                MoveToNextPointCycled();
                _patternsCounterForMovingPoints = 0;
            }
            else
                _patternsCounterForMovingPoints++;
        }
    }

    void RetreatToPoint()
    {
        MoveBodyToPoint(firstPhaseRetreatPoint, moveOnScreenTimeTime, StartBomber);
        // Resetting the index sends the body to leftPoint when the bomber returns.
        _pointIndex = 0;
    }
    
    void StartBomber()
    {
        generalAnimator.OutWhileBomberFly();
        bomber.StartBombing(OnBomberFlyedDown);
    }

    void OnBomberFlyedDown()
    {
        generalAnimator.InAfterBomberFly();
        MoveToNextPointCycled();
        shooterController.PausePatternShooting(false);
    }

    void PlaySoundAtPoint(AudioClip sound)
    {
        TTPlayClipAtPoint.playClipAtPoint(sound, transform.position, mixerGroup.mixerGroup, randomPitch: true);
    }
}

[System.Serializable]
public class PointForStandingAndPatternShooting
{
    public Transform pointTransform;
    /// <summary>
    /// Number of patterns fired at this point before the body moves on.
    /// </summary>
    public int numberOfPatterns = 3;
}
