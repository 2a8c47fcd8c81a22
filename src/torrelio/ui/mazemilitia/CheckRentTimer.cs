/*
 * Counts a rented gun down once per second until its end time passes. While the gun select screen
 * shows that gun, it updates the shared timer label and fill circle. At the end it cancels the
 * rent notification and locks the gun. StartRentTime keeps the coroutine handle so StopRentTimer
 * can kill that run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace torrelio.ui.mazemilitia
{
	public class CheckRentTimer : MonoBehaviour
	{
		private CoroutineHandle timer;

		public void StartRentTime(DateTime time,string gunName)
		{
			timer=Timing.RunCoroutine(TimeWatch(time, gunName));
		}

		public void StopRentTimer()
		{
			Timing.KillCoroutines(timer);
		}

		IEnumerator<float> TimeWatch(DateTime time,string gunName)
		{
			yield return 0f;
			while (time > InternetTime.CurrentUtcTime)
			{
				TimeSpan temp = time.ToLocalTime() - InternetTime.CurrentUtcTime.ToLocalTime();
				float totelSecond = (float)temp.TotalSeconds;
				if (MainMenuManager.Instance.gunSelectScript._gunName == gunName)
				{
					// Past 99 minutes the minutes field takes three digits, e.g. 125 minutes 7
					// seconds shows as 125:07.
					if ((temp.TotalMinutes) > 99f)
					{
						MainMenuManager.Instance.gunSelectScript.rentTimer.text = string.Format("{0:000}:{1:00}", (int)temp.TotalMinutes, temp.Seconds);
					}
					else
					{
						MainMenuManager.Instance.gunSelectScript.rentTimer.text = string.Format("{0:00}:{1:00}", (int)temp.TotalMinutes, temp.Seconds);
					}
					// Fill is remaining seconds over the full rent length, e.g. 1800 seconds left
					// of a 60 minute rent gives 0.5.
					MainMenuManager.Instance.gunSelectScript.rentTimerCircle.fillAmount = totelSecond / (DataManager.Instance.rentGunTimeInMinutes * 60);
				}
				yield return Timing.WaitForSeconds(1.0f);
			}
			LNBase.CancelNotification(TypedNotification.WeaponRent);
			TimerConnection.Instance.LockItem(gunName);
			yield break;
		}
	}
}
