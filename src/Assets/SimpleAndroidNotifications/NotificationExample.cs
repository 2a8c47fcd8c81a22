/*
 * Draws four full-width buttons, each a fifth of the screen tall, using immediate-mode GUI. One
 * only logs a weapon upgrade. Two log and then schedule a crate-unlock or clan-timer notification
 * through LNBase. The last cancels everything through NotificationManager.
 */
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationExample : MonoBehaviour
    {
        /// <summary>
        /// OnGUI can run several times per frame, but GUILayout.Button returns true only on the
        /// pass that handles the click, so each branch runs once per click.
        /// </summary>
        public void OnGUI()
        {
            if (GUILayout.Button(
                    "Weapon Upgrade",
                    GUILayout.Height(Screen.height * 0.2f),
                    GUILayout.Width(Screen.width)))
            {
                DebugHelper.Log("Weapon Upgrade from NotificationExample");
            }

            if (GUILayout.Button(
                    "Crate Unlock",
                    GUILayout.Height(Screen.height * 0.2f),
                    GUILayout.Width(Screen.width)))
            {
                DebugHelper.Log("CrateUnlock from NotificationExample");

                LNBase.ScheduleCrateUnlockNotification(TimeSpan.FromSeconds(5));
            }

            if (GUILayout.Button(
                    "Clan Timer",
                    GUILayout.Height(Screen.height * 0.2f),
                    GUILayout.Width(Screen.width)))
            {
                DebugHelper.Log("Clan Timer from NotificationExample");

                LNBase.ScheduleClanTimerNotification(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5));
            }

            if (GUILayout.Button(
                    "Cancel all",
                    GUILayout.Height(Screen.height * 0.2f),
                    GUILayout.Width(Screen.width)))
            {
                NotificationManager.CancelAll();
            }
        }
    }
}
