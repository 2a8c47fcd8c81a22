// Stand-in for Simple Android Notifications (NotificationManager: schedules and cancels local notifications on the device).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Star }

    /// One notification the device holds, due at a real date.
    public sealed class ScheduledNotification
    {
        public int Id;
        public DateTime DueTime;
        public string Title;
        public string Message;
        public Color Color;
        public NotificationIcon Icon;
        public string SoundName;
    }

    public static class NotificationManager
    {
        /// What the device has scheduled, in the order sent; a new one with the same id replaces the old, as on Android.
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        static NotificationManager() { EngineLoop.OnReset += () => { lock (Scheduled) Scheduled.Clear(); }; }

        // The game's copy takes the colour, icon and sound name with the app icon as the large icon.
        public static void SendWithAppIcon(int id, TimeSpan delay, string title, string message, Color color, NotificationIcon icon, string soundName)
        {
            var n = new ScheduledNotification { Id = id, DueTime = DateTime.Now + delay, Title = title, Message = message, Color = color, Icon = icon, SoundName = soundName };
            lock (Scheduled) { Scheduled.RemoveAll(s => s.Id == id); Scheduled.Add(n); }
            Debug.Log("Notification " + id + " scheduled for " + n.DueTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + message);
        }

        public static void Cancel(int id)
        {
            lock (Scheduled) Scheduled.RemoveAll(s => s.Id == id);
            Debug.Log("Notification " + id + " cancelled");
        }

        public static void CancelAll()
        {
            lock (Scheduled) Scheduled.Clear();
            Debug.Log("All notifications cancelled");
        }
    }
}
