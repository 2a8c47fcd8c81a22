/*
 * Plain holder for one notification's settings; sound, vibration and light start enabled and the
 * sound name starts as "sound" until a caller changes them.
 */
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public String Title;
        public String Message;
        public String Ticker;
        public bool Sound = true;
        public string SoundName = "sound";
        public NotificationIcon SmallIcon;
        public String LargeIcon;
        public bool Vibrate = true;
        public bool Light = true;
    }
}
