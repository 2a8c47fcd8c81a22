/// <summary>
/// The ids of the local notifications; each value is the id AndroidLocalNotification sends, so a
/// cancel by this enum reaches the notification that was scheduled.
/// </summary>
public enum TypedNotification
{
    NonPlaying48Hours = 2,
    NonPlaying72Hours = 3,
    NonPlaying96Hours = 4,
    NonPlaying240Hours = 5,
    NonPlaying480Hours = 6,
    CrateUnlock = 7,
    DailyBonus = 8,
    WeaponRent = 11,
    NonPlaying24Hours = 12,
    RemindMe = 13,

    /// <summary>
    /// The base of the weapon upgrade alerts: each weapon's alert is this plus its weapon id.
    /// </summary>
    WeaponUpgrade = 100
}
