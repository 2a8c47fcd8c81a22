/*
 * Schedules and cancels Android local notifications through NotificationManager, giving each one a
 * numeric id so it can be cancelled later. Titles and bodies are looked up through
 * LocalizationManager when the call is made, so they appear in the language active at that moment.
 * The static methods share no state. Each kind of notification has a fixed id, except weapon
 * upgrades, whose id is 100 plus the weapon's id.
 */
using System;
using Assets.SimpleAndroidNotifications;
using torrelio.ui.mazemilitia;
using I2.Loc;
using UnityEngine;

public class AndroidLocalNotification
{
    public static void ScheduleNonPlayingNotification()
    {
        // Clearing earlier reminders first means a repeated call restarts the series from now.
        // This works only if these TypedNotification values equal the ids sent below.
        CancelNotification(TypedNotification.NonPlaying24Hours);
        CancelNotification(TypedNotification.NonPlaying48Hours);
        CancelNotification(TypedNotification.NonPlaying72Hours);
        CancelNotification(TypedNotification.NonPlaying96Hours);
        CancelNotification(TypedNotification.NonPlaying240Hours);
        CancelNotification(TypedNotification.NonPlaying480Hours);
        // The six reminders fire at 24, 48, 72, 96, 240 and 480 hours. The 24-hour one uses id 12,
        // not 1, and the others use 2 to 6.
        NotificationManager.SendWithAppIcon(12, TimeSpan.FromHours(24), LocalizationManager.GetTranslation("localN1"), LocalizationManager.GetTranslation("Claim Bonus"), new Color(0, 0.6f, 1f), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon(2, TimeSpan.FromHours(48), LocalizationManager.GetTranslation("localN1"), LocalizationManager.GetTranslation("Claim Bonus"), new Color(0, 0.6f, 1f), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon(3, TimeSpan.FromHours(72), LocalizationManager.GetTranslation("localN1"), LocalizationManager.GetTranslation("Claim Bonus"), new Color(0, 0.6f, 1f), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon(4, TimeSpan.FromHours(96), LocalizationManager.GetTranslation("localN1"), LocalizationManager.GetTranslation("Claim Bonus"), new Color(0, 0.6f, 1f), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon(5, TimeSpan.FromHours(240), LocalizationManager.GetTranslation("localN1"), LocalizationManager.GetTranslation("Claim Bonus"), new Color(0, 0.6f, 1f), NotificationIcon.Clock, "sound");
        NotificationManager.SendWithAppIcon(6, TimeSpan.FromHours(480), LocalizationManager.GetTranslation("localN1"), LocalizationManager.GetTranslation("Claim Bonus"), new Color(0, 0.6f, 1f), NotificationIcon.Clock, "sound");
    }

	public static void ScheduleRemindMeToPlayNotification(TimeSpan delay)
	{
		// Cancelling before sending leaves only the newest reminder pending under id 13, provided
		// RemindMe casts to 13.
		CancelNotification(TypedNotification.RemindMe);
		NotificationManager.SendWithAppIcon(13, delay,LocalizationManager.GetTranslation("localN2"), LocalizationManager.GetTranslation("localN3"), Color.red, NotificationIcon.Clock, "sound");
	}

    public static void ScheduleWeaponUpdgradeNotification(TimeSpan delay,string gunName)
    {
        // Each weapon gets its own id, 100 plus its weaponId, so weaponId 3 gives 103 and
        // different weapons never share an id. LNBase cancels with the same sum.
        int num = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gunName).weaponId;
        NotificationManager.SendWithAppIcon(100+num, delay, string.Empty + gunName + " " + LocalizationManager.GetTranslation("Upgraded"), LocalizationManager.GetTranslation("localN4"), Color.red, NotificationIcon.Star, "sound");
    }

    public static void ScheduleWeaponRentNotification(TimeSpan delay,string weaponName) {

        // Every rented weapon uses id 11, and only the weapon name in the title tells them apart.
        NotificationManager.SendWithAppIcon(11,delay,weaponName+" "+LocalizationManager.GetTranslation("Rent Period Expired"),LocalizationManager.GetTranslation("Rent again..!"),Color.red,NotificationIcon.Star,"sound");
    }

	public static void ScheduleCrateUnlockNotification(TimeSpan delay)
	{
		NotificationManager.SendWithAppIcon(7, delay, LocalizationManager.GetTranslation("localN5"),LocalizationManager.GetTranslation("Claim Your Free Gifts..!"), Color.blue, NotificationIcon.Bell, "sound");
	}

	public static void ScheduleDailyBonus()
	{
		NotificationManager.SendWithAppIcon(8, TimeSpan.FromHours(24), LocalizationManager.GetTranslation("localN6"),LocalizationManager.GetTranslation("Free Gifts Available..!"), Color.blue, NotificationIcon.Bell, "sound");
	}

	public static void ScheduleClanTimerNotification(TimeSpan delay15Minutes,TimeSpan delay5Minutes)
	{
	}

	public static void CancelNotification(TypedNotification id)
	{
		NotificationManager.Cancel((int) id);
	}

	public static void CancelNotification(int id)
	{
		NotificationManager.Cancel(id);
	}

	public static void CancelAllNotifications()
	{
		NotificationManager.CancelAll();
	}
}
