using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

/// <summary>
/// Fetches the trusted time from the network when switched on, then moves the start on to the
/// main menu. The timers read CurrentUtcTime; it is DateTime.MinValue while the time is unknown.
/// </summary>
public class InternetTime : MonoBehaviour
{
    public static bool IsTimeFetched { get; private set; }

    public static DateTime CurrentUtcTime
    {
        get
        {
            DateTime now;
            if (IsTimeFetched && NetworkTime.TimeServer.TryGetUtcNow(out now))
                return now;
            return DateTime.MinValue;
        }
    }

    public LogoVideoPlayer logoVideoPlayer;

    void OnEnable()
    {
        Timing.RunCoroutine(FetchTime());
    }

    IEnumerator<float> FetchTime()
    {
        DateTime now;
        IsTimeFetched = NetworkTime.TimeServer.TryGetUtcNow(out now);
        DebugHelper.Log(IsTimeFetched ? "Network time: " + now.ToString("u") : "Network time unavailable");
        yield return 0f;
        logoVideoPlayer.SendMessage("LoadNextScene");
    }
}
