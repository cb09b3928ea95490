/*
 * Turns saved cage data into Android reminder notifications when the app is paused, and cancels
 * them all on resume. On pause, the cage statistics JSON is decoded and each named cage timer
 * stored in PlayerPrefs is checked. A timer with a saved time produces one notification for when
 * its cage should finish, followed by a fixed series of repeats. Every Android notification time
 * is moved out of the night window before being turned into a delay from now.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;

public class LocalNotificationManager : Singleton<LocalNotificationManager>
{
    public const string CenterCageTimerName = "TimerCenter";
    public const string LeftCageTimerName = "TimerLeft";
    public const string RightCageTimerName = "TimerRight";
    
    /// <summary>
    /// Timer keys are checked in this order. Each key with a stored value schedules its own full
    /// series, so several running timers give several series.
    /// </summary>
    [HideInInspector]
    public string[] _timers = { CenterCageTimerName, LeftCageTimerName, RightCageTimerName };

    protected LocalNotificationManager() { }

    private void Awake()
    {

    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        NotificationsManaging(pauseStatus);
    }

    private void NotificationsManaging(bool pauseStatus)
    {
        if (pauseStatus)
        {
            CheckForCagesAndTimers();
        }
        else
        {
            // Resuming clears every pending notification, so each pause rebuilds the schedule from
            // the current saved data.
            iOsCancelAllNotifications();
            AndroidCancelAllNotifications();
        }
    }

    private void iOsCancelAllNotifications()
    {
    }

    private void AndroidCancelAllNotifications()
    {
        NotificationManager.CancelAll();
    }

    private void ResetAppBadgeIcon()
    {
    }

    private void CheckForCagesAndTimers()
    {
        // Without saved cage statistics nothing is scheduled, even if timer keys hold values.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("DragonCageStatistics", null)))
        {
            Dictionary<string, List<DragonCageInfo>> cagesDictionary = Tiny.Json.Decode<Dictionary<string, List<DragonCageInfo>>>(PlayerPrefs.GetString("DragonCageStatistics"));
            CheckTimers(cagesDictionary);
        }
    }
    
    private void CheckTimers(Dictionary<string, List<DragonCageInfo>> cagesDictionary)
    {
        if (_timers != null && _timers.Length > 0)
        {
            for (int i = 0; i < _timers.Length; i++)
            {
                CheckTimer(_timers[i], cagesDictionary);
            }
        }
    }
    
    private void CheckTimer(string timerName, Dictionary<string, List<DragonCageInfo>> cagesDictionary)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(timerName)))
        {
            DateTime timerTime = DateTime.MinValue;
            // Parse uses the invariant culture, as the timers are saved, and throws on a malformed
            // string, which also stops the remaining timers from being checked.
            timerTime = DateTime.Parse(PlayerPrefs.GetString(timerName), CultureInfo.InvariantCulture);
            TimeSpan timeSpanSinceApplicationPaused = DateTime.Now.Subtract(timerTime);
            // This 60-second default applies when the dictionary is null or holds no saved,
            // placed, unopened cage.
            float time = 60f;
            if (cagesDictionary != null)
            {
                foreach (KeyValuePair<string, List<DragonCageInfo>> dragonPair in cagesDictionary)
                {
                    List<DragonCageInfo> dragonCagesList = dragonPair.Value;
                    for (int j = 0; j < dragonCagesList.Count; j++)
                    {
                        // break leaves only the inner list, so the value comes from the last
                        // dictionary entry that holds a matching cage.
                        if (dragonCagesList[j].isSaved == 1 && dragonCagesList[j].isOnDropZone == 1 && dragonCagesList[j].isOpened != 1)
                        {
                            time = dragonCagesList[j].timeToOpen;
                            break;
                        }
                    }
                }
            }
            
            float firstNotificationDelay = 5f;
            // Remaining seconds are the cage time minus the elapsed time, so 120 s with 45 s
            // elapsed gives 75 s. If the timer has already run out, the 5-second fallback is used.
            if (time - timeSpanSinceApplicationPaused.TotalSeconds >= 0)
            {
                firstNotificationDelay = time - (float)timeSpanSinceApplicationPaused.TotalSeconds;
            }
            ScheduleTimerNotifications(firstNotificationDelay);
        }
    }
    
    private void CheckUnopenedCages(Dictionary<string, List<DragonCageInfo>> cagesDictionary)
    {
        if (cagesDictionary != null)
        {
            foreach (KeyValuePair<string, List<DragonCageInfo>> dragonPair in cagesDictionary)
            {
                List<DragonCageInfo> dragonCagesList = dragonPair.Value;
                for (int j = 0; j < dragonCagesList.Count; j++)
                {
                    // Any saved cage that is off the drop zone and not opened is enough, and the
                    // return makes sure the series is scheduled only once.
                    if (dragonCagesList[j].isSaved == 1 && dragonCagesList[j].isOnDropZone != 1 && dragonCagesList[j].isOpened != 1)
                    {
                        ScheduleCagesNotifications();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends one reminder at the expected finish, then the repeat series counted from that same
    /// moment.
    /// </summary>
    private void ScheduleTimerNotifications(float firstNotificationDelay)
    {
        Debug.Log("NOTIFICATION Scheduled");
        DateTime currentTimerDateTime = DateTime.Now.AddSeconds(firstNotificationDelay);
        iOsMakeNotification(currentTimerDateTime, "LocalNotification_TimerSmith");
        AndroidMakeNotification(currentTimerDateTime, "LocalNotification_TimerSmith");
        ScheduleNotifications(currentTimerDateTime, "LocalNotification_TimerSmith");
    }
    
    private void ScheduleCagesNotifications()
    {
        ScheduleNotifications(DateTime.Now, "LocalNotification_GoOpenCage");
    }

    /// <summary>
    /// Offsets are relative to targetDate: 6 hours, then 2, 5, 8, 14, 21, 27, 30, 40 and 50 days,
    /// ten notifications per platform.
    /// </summary>
    private void ScheduleNotifications(DateTime targetDate, string notifLocaizationKey)
    {
        iOsMakeNotification(targetDate.AddHours(6d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(2d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(5d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(8d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(14d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(21d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(27d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(30d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(40d), notifLocaizationKey);
        iOsMakeNotification(targetDate.AddDays(50d), notifLocaizationKey);

        AndroidMakeNotification(targetDate.AddHours(6d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(2d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(5d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(8d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(14d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(21d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(27d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(30d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(40d), notifLocaizationKey);
        AndroidMakeNotification(targetDate.AddDays(50d), notifLocaizationKey);
    }

    /// <summary>
    /// Keeps times between 09:00 and 21:00. For example, 07:15 becomes 09:00 the same day, 23:30
    /// becomes 09:00 the next day, and exactly 21:00 stays as it is.
    /// </summary>
    private DateTime MakeDateNotInNightTime(DateTime targetDate)
    {
        DateTime date = targetDate;
        TimeSpan firstTime = new TimeSpan(9, 0, 0);
        TimeSpan lastTime = new TimeSpan(21, 0, 0);
        if (date.TimeOfDay < firstTime)
        {
            date = new DateTime(date.Year, date.Month, date.Day, firstTime.Hours, firstTime.Minutes, firstTime.Seconds);
        }
        else if (date.TimeOfDay > lastTime)
        {
            date = date.AddDays(1);
            date = new DateTime(date.Year, date.Month, date.Day, firstTime.Hours, firstTime.Minutes, firstTime.Seconds);
        }

        return date;
    }
    
    private void iOsMakeNotification(DateTime date, string notificationKey)
    {
        
    }
    
    private void AndroidMakeNotification(DateTime date, string notificationKey)
    {
        DateTime notificationDate = MakeDateNotInNightTime(date);
        // The delay is measured from the adjusted time, so a reminder pushed to morning fires that
        // much later. The body text is looked up by key.
        TimeSpan dt = notificationDate.Subtract(DateTime.Now);
        NotificationManager.SendWithAppIcon(dt, "Dragon Hit", TextLocalization.Get(notificationKey), new Color(0, 0.6f, 1), NotificationIcon.Message);
    }

    /// <summary>
    /// Stores the current time as the centre timer and checks it at once with no cage data, so the
    /// 60-second default puts the first reminder about a minute out.
    /// </summary>
    void Testing()
    {
        Test();
        CheckTimer(CenterCageTimerName, null);
    }

    void Test()
    {
        PlayerPrefs.SetString(CenterCageTimerName, DateTime.Now.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// If the centre timer was set just before this wait, about 30 of the default 60 seconds remain
    /// when it is checked.
    /// </summary>
    IEnumerator Test2()
    {
        yield return new WaitForSeconds(30);
        CheckTimer(CenterCageTimerName, null);
    }
}
