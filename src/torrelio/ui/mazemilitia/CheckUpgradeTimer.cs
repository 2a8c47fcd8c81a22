/*
 * Runs a one-second countdown in the gun-select screen for a weapon upgrade and calls
 * TimerUpgrader.Instance.LockItem once the target time passes. StartRentTime shows the timer,
 * circle and skip buttons, hides the upgrade button, and starts a MEC coroutine. Only one
 * countdown runs per component: the handle and flag are shared by start and stop.
 */
using torrelio.ui.mazemilitia;
using MovementEffects;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Database;

namespace torrelio.ui.mazemilitia
{
public class CheckUpgradeTimer : MonoBehaviour
{
    CoroutineHandle timer;
    bool isTimerStarted;
    public void StartRentTime(DateTime time,string gunName)
    {
        if (!isTimerStarted)
        {
            MainMenuManager.Instance.gunSelectScript.upgradeTimerCircle.fillAmount = 1f;
            MainMenuManager.Instance.gunSelectScript.upgradeTimerCircle.gameObject.SetActive(true);
            MainMenuManager.Instance.gunSelectScript.upgradeTimer.gameObject.SetActive(true);
            MainMenuManager.Instance.gunSelectScript.skip10Min.gameObject.SetActive(true);
            MainMenuManager.Instance.gunSelectScript.instantDelivery.gameObject.SetActive(true);
            MainMenuManager.Instance.gunSelectScript.upgradeButton.gameObject.SetActive(false);
            timer = Timing.RunCoroutine(TimeWatch(time, gunName));
            isTimerStarted = true;
        }
        else
        {
            // StopRentTimer clears the flag, so this recursive call takes the first branch and
            // recurses only once.
            StopRentTimer();
            StartRentTime(time, gunName);
        }
        

    }
    
    public void StopRentTimer()
    {
        Timing.KillCoroutines(timer);
        isTimerStarted = false;
    }
    IEnumerator<float> TimeWatch(DateTime time, string gunName)
    {
        // Waits one frame before the first read of weaponUpgraderDictionary.
        yield return 0;
        // Upgrade durations are indexed by the next level, so weaponUpgardes must hold an entry at
        // upgradeLevel + 1.
        int currentUpgradeLevel = MainMenuManager.Instance.weaponUpgraderDictionary[gunName].upgradeLevel + 1;
        // Full duration in seconds for the fill ratio; for example, 30 minutes gives 1800.
        float totalSeconds = MainMenuManager.Instance.weaponUpgraderDictionary[gunName].weaponUpgardes[currentUpgradeLevel].minutes * 60;
        while (time > InternetTime.CurrentUtcTime)
        {
            TimeSpan temp = time.ToLocalTime() - InternetTime.CurrentUtcTime.ToLocalTime();
            
            float totalRemainingSeconds = (float)temp.TotalSeconds;
            // The text and circle update only while this gun is the one selected, but the
            // countdown keeps running either way.
            if (MainMenuManager.Instance.gunSelectScript._gunName == gunName)
            {
                // Three-digit minutes above 99: 125 min 7 s shows "125:07", and 5 min 3 s shows
                // "05:03".
                if (temp.TotalMinutes>99)
                {
                    MainMenuManager.Instance.gunSelectScript.upgradeTimer.text = string.Format(
                        "{0:000}:{1:00}",
                        (int)temp.TotalMinutes,
                        temp.Seconds);
                }
                else
                {
                    MainMenuManager.Instance.gunSelectScript.upgradeTimer.text = string.Format(
                        "{0:00}:{1:00}",
                        (int)temp.TotalMinutes,
                        temp.Seconds);
                }
                
                // For example, 900 s left of 1800 gives a fill of 0.5.
                MainMenuManager.Instance.gunSelectScript.upgradeTimerCircle.fillAmount =  totalRemainingSeconds / totalSeconds;
            }
            yield return Timing.WaitForSeconds(1);

        }
            // Reached only when the loop ends naturally, not after KillCoroutines.
            TimerUpgrader.Instance.LockItem(gunName);
    }
}
}
