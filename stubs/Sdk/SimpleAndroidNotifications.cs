// Stand-in for Simple Android Notifications: nothing reaches a device; the notifications scheduled are kept
// (readable by tests) until CancelAll. NotificationIcon is the game's own enum (src/), so it is taken as an Enum here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>Stand-in only: a notification scheduled through NotificationManager.</summary>
    public class ScheduledNotification
    {
        public int Id;
        public TimeSpan Delay;
        public DateTime FireAt;
        public string Title, Message;
        public Color SmallIconColor;
        public Enum SmallIcon;
    }

    public static class NotificationManager
    {
        static int _nextId;

        /// <summary>Stand-in only: the notifications scheduled and not cancelled, in order.</summary>
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        static NotificationManager() => EngineHost.OnReset += () => { Scheduled.Clear(); _nextId = 0; };

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, Enum smallIcon)
        {
            var n = new ScheduledNotification
            {
                Id = ++_nextId, Delay = delay, FireAt = DateTime.Now + delay, Title = title, Message = message,
                SmallIconColor = smallIconColor, SmallIcon = smallIcon
            };
            Scheduled.Add(n);
            Debug.Log("Notification " + n.Id + " in " + delay + ": " + title + " - " + message);
            return n.Id;
        }

        public static void CancelAll() => Scheduled.Clear();
    }
}
