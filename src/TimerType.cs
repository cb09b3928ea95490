/*
 * Maps each timer kind to three things: its PlayerPrefs key prefix, its duration taken from the
 * portal's regular or crystal settings, and whether the portal plays its off animation when the
 * countdown ends. Any other enum value throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TimerType
{
    public enum TimerTypeEnum{RegularTimer,TimerForCrystal}
    public TimerTypeEnum type;

    private Dictionary<TimerTypeEnum, string> _typeToPrefsKeyDict;

    /// <summary>
    /// The two prefixes must differ. PortalTimer appends only the portal's name, so equal prefixes
    /// would make a regular and a crystal timer on the same portal share one stored start time.
    /// </summary>
    public TimerType()
    {
        Dictionary<TimerTypeEnum, string> dict = new Dictionary<TimerTypeEnum, string>();

        dict.Add(TimerTypeEnum.RegularTimer, "PortalTimerStartedTime");
        dict.Add(TimerTypeEnum.TimerForCrystal, "CrystalTimerStartedTime");

        _typeToPrefsKeyDict = dict;
    }

    public String PlayerPrefsKey
    {
        get
        {
            return _typeToPrefsKeyDict[type];
        }
    }

    public Int32 GetTimeForPortalInSeconds(PortalToLevel portal)
    {
        switch (type)
        {
            case TimerTypeEnum.RegularTimer:
                return portal.regularTimerSettings.timeForPortalInSeconds;

            case TimerTypeEnum.TimerForCrystal:
                return portal.crystalTimerSettings.timeForPortalInSeconds;

            default:
                throw new ArgumentOutOfRangeException();                
        }
    }

    public Boolean IsToShowPortalOffAnimation
    {
        get
        {
            switch (type)
            {
                case TimerTypeEnum.RegularTimer:
                    return true;

                case TimerTypeEnum.TimerForCrystal:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

}
