/*
 * Forwards every scheduling and cancel request to AndroidLocalNotification, so callers have one
 * entry point that does not name the platform class.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotificationsSampleApp;
using I2.Loc;
using UnityEngine;



public class LNBase
{
	

    public static void ScheduleNonPlayingNotification()
	{
        AndroidLocalNotification.ScheduleNonPlayingNotification();
    }

	public static void SetRemindMeForPlayNotification(TimeSpan delay)
	{
		AndroidLocalNotification.ScheduleRemindMeToPlayNotification(delay);

	}

    public static void ScheduleWeaponUpdgradeNotification(TimeSpan delay,string gunName)
    {
        AndroidLocalNotification.ScheduleWeaponUpdgradeNotification(delay,gunName);

    }

    public static void ScheduleWeaponRentNotification(TimeSpan delay,string weaponName){
    
        AndroidLocalNotification.ScheduleWeaponRentNotification(delay,weaponName);

    }

    public static void ScheduleCrateUnlockNotification(TimeSpan delay)
	{
        AndroidLocalNotification.ScheduleCrateUnlockNotification(delay);
    }

	public static void ScheduleDailyBonus()
	{
       AndroidLocalNotification.ScheduleDailyBonus();
    }

	public static void ScheduleClanTimerNotification(TimeSpan delay15Minutes,TimeSpan delay5Minutes)
	{
		AndroidLocalNotification.ScheduleClanTimerNotification(delay15Minutes,delay5Minutes);
	}


	public static void CancelNotification(TypedNotification id)
	{
		// Casting to int routes this through the int overload, which passes the enum's integer
		// value unchanged as the id.
		AndroidLocalNotification.CancelNotification((int) id);
	}

    /// <summary>
    /// Cancels a per-weapon notification by adding the weapon's weaponId to the enum's integer
    /// value. To reach an upgrade notice scheduled as 100 plus weaponId, the enum value passed must
    /// be 100, so weaponId 3 gives 103.
    /// </summary>
    public static void CancelNotification(TypedNotification id, string gunName)
    {
        int num = torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gunName).weaponId;
        AndroidLocalNotification.CancelNotification((int)id + num);
    }
}
