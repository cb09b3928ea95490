/*
 * Holds one tower-shooting pattern as asset data: a start delay, then for each tower a list of
 * shots, each with a trajectory and a delay before it fires. The pattern's running time is the
 * start delay plus the longest tower's summed shot delays, since towers fire in parallel. Every
 * per-tower property builds a fresh array from shotsInfo on each read. The overloads that take a
 * Func<float, float> pass the raw value through a modifier the caller supplies.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class PatternForTowerShooting : ScriptableObject
{
    public TowerInPattern[] towersSettings;
    public float delayBeforePatternStart;

    //находит наибольшую длину времени для конструкции, с учетом выстрела
    public float GetPatternWorkTime()
    {
        // Example: with a start delay of 1 and towers whose shot delays sum to 3 and 5, the result
        // is 1 + 5 = 6.
        return GetPatternMaximumTowerShotsLenght() + delayBeforePatternStart;
    }

    public float GetPatternMaximumTowerShotsLenght()
    {
        float res = 0;

        // Starts at 0, so an empty towersSettings gives 0, and a tower whose delays sum below 0
        // never wins.
        float tracer = 0;

        for (int i = 0; i < towersSettings.Length; i++)
        {
            if (towersSettings[i].AllShotsTimeLenght > tracer)
            {
                tracer = towersSettings[i].AllShotsTimeLenght;
            }
        }

        res = tracer;

        return res;
    }

    #region по идее можно и отказаться от этого в дальнейшем, но я пока не уверен
    //    пока позаимствую метод из вот этой штуки: пусть глобально он называется "IncrementChecking"
    //https://www.assetstore.unity3d.com/en/#!/content/12590
    //содержание его simple - на вход float, на выход тоже float, но с учетом наложенных модификаторов


    public float DelayBeforePatternStart(Func<float, float> IncrementChecking)
    {
        return IncrementChecking(delayBeforePatternStart);
    }

    public float GetPatternMaximumTowerShotsLenght(Func<float, float> IncrementChecking)
    {
        var res =  GetPatternMaximumTowerShotsLenght();
        res = IncrementChecking(res);
        return res;
    }


    #endregion
}

[Serializable]
public class TowerInPattern
{
    //info is public
    public ShotForTower[] shotsInfo;



    //длина всех выстрелов
    public float AllShotsTimeLenght
    {
        get
        {
            float res = 0;
            for (int i = 0; i < shotsInfo.Length; i++)
            {
                // Sums the delays of all shots, so delays 2, 2 and 1 give 5. An empty shotsInfo
                // gives 0.
                res += shotsInfo[i].delayBeforeShot;
            }
            return res;
        }
    }

    //время между выстрелами
    public float[] ShotsDelays
    {
        get
        {
            var res = new float[] { };


            List<float> list = new List<float>();

            for (int i = 0; i < shotsInfo.Length; i++)
            {
                list.Add(shotsInfo[i].delayBeforeShot);
            }

            res = list.ToArray();

            return res;
        }
    }

    public float[] GetShotsDelays(Func<float, float> IncrementChecking)
    {
        //    пока позаимствую метод из вот этой штуки: пусть глобально он называется "IncrementChecking"
        //https://www.assetstore.unity3d.com/en/#!/content/12590
        //содержание его simple - на вход float, на выход тоже float, но с учетом наложенных модификаторов

        float[] res = ShotsDelays;

        for (int i = 0; i < res.Length; i++)
        {
            // ShotsDelays returns a new array on every read, so overwriting its entries here
            // leaves shotsInfo unchanged. The ToArray below copies the result once more.
            res[i] = IncrementChecking(res[i]);
        }

        return res.ToArray();
    }


    //возвращает траектории выстрелов в этой "конструкции"
    public TrajectroyType[] ShotsTrajectories
    {
        get
        {
            var res = new TrajectroyType[] { };


            List<TrajectroyType> list = new List<TrajectroyType>();

            for (int i = 0; i < shotsInfo.Length; i++)
            {
                list.Add(shotsInfo[i].trajectory);
            }

            res = list.ToArray();

            return res;
        }
    }
}

[Serializable]
public class ShotForTower
{
    public TrajectroyType trajectory;
    /// <summary>
    /// Each new shot waits 2 seconds unless the asset sets another value.
    /// </summary>
    public float delayBeforeShot = 2f;
}
