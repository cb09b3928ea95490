/*
 * Cycles the towers through shooting patterns in a coroutine. For each pattern it waits the
 * pattern's start delay, hands every tower its shot delays, targets and a speed scaler, then waits
 * for the longest tower sequence before advancing and raising PatternDone. Delay and speed grow by
 * one step every N patterns, and each scaled value is clamped to at least 30% of its base. Pausing
 * stops the towers' pattern shooting and ends the loop; resuming starts a new loop.
 */
using UnityEngine;
using System.Collections;
using System;

public class BonusLevelCannonsShooter : MonoBehaviour
{
    public BonusLevelTower[] towers;

    public FixedTrajectory[] fixedTrajectoryTargets;

    public PatternForTowerShooting[] patterns;
    public IncrementEveryIteration cannonsBallSpeedIncrement;
    public IncrementEveryIteration cannonsShotDelayIncrement;

    bool _isPaused;

    int _index;
    int _count;

    int _incrementsOfDelayDone;
    int _incrementsOfSpeedDone;

    public event Action PatternDone;

    public void StartShootingPatterns()
    {
        StartCoroutine(ShootingByPatterns());
    }

    IEnumerator ShootingByPatterns()
    {
        // The flag is checked only here, so after a pause the current pattern's waits and its
        // PatternDone still finish before the loop exits.
        while (!_isPaused)
        {
            if (_index >= patterns.Length)
                _index = 0;

            CheckIfIncrementNeeded();

            yield return new WaitForSeconds(patterns[_index].DelayBeforePatternStart(CountDelayIncrementValue));
            
            MakeShotFromSinglePattern(patterns[_index]);

            yield return new WaitForSeconds(patterns[_index].GetPatternMaximumTowerShotsLenght(CountDelayIncrementValue));

            _index++;
            _count++;
            SendPatternDoneEvent();
        }
    }

    void MakeShotFromSinglePattern(PatternForTowerShooting pattern)
    {
        for (int i = 0; i < towers.Length; i++)
        {
            // Towers beyond the pattern's towersSettings length get no new orders.
            if (i < pattern.towersSettings.Length)
                towers[i].monkeyTower.shotObstacle.SetArrayOfTargetsAndWaitTimes(pattern.towersSettings[i].GetShotsDelays(CountDelayIncrementValue), GetTransformsArrayForTargeting(pattern.towersSettings[i].ShotsTrajectories), CountSpeedIncrementValue);
        }
    }

    /// <summary>
    /// A trajectory type with no matching entry falls back to targeting the character.
    /// </summary>
    Transform GetTargetFromTransform(TrajectroyType trajectroy)
    {
        for (int i = 0; i < fixedTrajectoryTargets.Length; i++)
        {
            if (fixedTrajectoryTargets[i].trajectroyType == trajectroy)
                return fixedTrajectoryTargets[i].target;
        }
        return Character.Instance.transform;
    }

    Transform[] GetTransformsArrayForTargeting(TrajectroyType[] trajectories)
    {
        var list = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < trajectories.Length; i++)
        {
            list.Add(GetTargetFromTransform(trajectories[i]));
        }
        return list.ToArray();
    }

    void SendPatternDoneEvent()
    {
        if (PatternDone != null)
            PatternDone();
    }

    public void PausePatternShooting(bool isPaused)
    {
        _isPaused = isPaused;
        if (isPaused)
        {
            for (int i = 0; i < towers.Length; i++)
            {
                towers[i].monkeyTower.shotObstacle.StopShootingFromPattern();
            }
        }
        else
            StartCoroutine(ShootingByPatterns());
    }

    void CheckIfIncrementNeeded()
    {
        // Uses _count + 1, so with iterationsNumber 3 the step is added before the 3rd, 6th and
        // 9th patterns.
        if ((_count + 1) % cannonsShotDelayIncrement.iterationsNumber == 0)
            _incrementsOfDelayDone++;
        if ((_count + 1) % cannonsBallSpeedIncrement.iterationsNumber == 0)
            _incrementsOfSpeedDone++;
    }

    float CountDelayIncrementValue(float value)
    {
        float returnValue = value;

        // With a step of -0.1 and 3 increments, 2s becomes 2 + 2 × -0.3 = 1.4s; any larger total
        // cut is clamped at 0.6s.
        returnValue = value + value * (_incrementsOfDelayDone * cannonsShotDelayIncrement.incrementValue);
        if (returnValue < value * 0.3)
            returnValue = value * 0.3f;
        return returnValue;
    }

    float CountSpeedIncrementValue(float value)
    {
        float returnValue = value;

        returnValue = value + value * (_incrementsOfSpeedDone * cannonsBallSpeedIncrement.incrementValue);
        if (returnValue < value*0.3)
            returnValue = value * 0.3f;
        return returnValue;
    }
}

[System.Serializable]
public class FixedTrajectory
{
    public TrajectroyType trajectroyType;
    public Transform target;
}
