// Stand-in for the Heyzap ads SDK: no ad network; an ad is there only when the host or a test says so.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        /// Host setting: whether the ad network has ads to give (set by the host or a test).
        public static bool AdsAvailable;

        public static void Start(string publisherId, int options)
        {
            Debug.Log("Heyzap: started (ads " + (AdsAvailable ? "available" : "not available") + ")");
        }
    }

    public class HZShowOptions
    {
        public string Tag { get; set; } = "default";
    }

    public class HZIncentivizedShowOptions : HZShowOptions { }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static readonly AdUnit ads = new AdUnit(true);

        public static void SetDisplayListener(AdDisplayListener listener) { ads.listener = listener == null ? null : new Action<string, string>(listener); }
        public static void Fetch() { ads.Fetch(); }
        public static bool IsAvailable() { return ads.IsAvailable(); }
        public static void ShowWithOptions(HZIncentivizedShowOptions options) { ads.Show(options?.Tag ?? "default"); }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static readonly AdUnit ads = new AdUnit(false);

        public static void SetDisplayListener(AdDisplayListener listener) { ads.listener = listener == null ? null : new Action<string, string>(listener); }
        public static void Fetch() { ads.Fetch(); }
        public static bool IsAvailable() { return ads.IsAvailable(); }
        public static void Show() { ads.Show("default"); }
        public static void ShowWithOptions(HZShowOptions options) { ads.Show(options?.Tag ?? "default"); }
    }

    /// One ad type: its listener and the states it reports on the coming frames.
    class AdUnit
    {
        const float FetchSeconds = 1f;  // a fetch is a network round trip: its answer comes after a second of game time
        static readonly List<AdUnit> all = new List<AdUnit>();
        readonly bool rewarded;
        internal Action<string, string> listener;
        bool showing;

        static AdUnit() { EngineLoop.OnReset += Clear; }
        internal AdUnit(bool rewarded) { this.rewarded = rewarded; lock (all) all.Add(this); }

        static void Clear()
        {
            lock (all) foreach (AdUnit a in all) { a.listener = null; a.showing = false; }
        }

        static void Later(Action a, int frames = 1, float seconds = 0f) { EngineLoop.Delay(seconds + (frames - 1) * EngineLoop.FrameTime, a); }

        void Report(string state, string tag) { listener?.Invoke(state, tag); }

        // An ad comes only over the network: offline there is none to fetch or show.
        static bool Fetchable() { return HeyzapAds.AdsAvailable && Application.internetReachability != NetworkReachability.NotReachable; }

        internal bool IsAvailable() { return Fetchable() && !showing; }

        internal void Fetch()
        {
            Later(() => Report(Fetchable() ? "available" : "fetch_failed", "default"), 1, FetchSeconds);
        }

        internal void Show(string tag)
        {
            if (!IsAvailable()) { Later(() => Report("failed", tag)); return; }
            showing = true;
            Debug.Log("Heyzap: showing " + (rewarded ? "rewarded video" : "interstitial") + " (" + tag + ")");
            Later(() => Report("show", tag));
            Later(() =>
            {
                showing = false;
                Report("hide", tag);
                if (rewarded) Report("incentivized_result_complete", tag);
            }, 2);
        }
    }
}
