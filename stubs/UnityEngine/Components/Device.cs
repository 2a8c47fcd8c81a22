// Stand-in for UnityEngine (the device: Screen, Input, Handheld, QualitySettings, SystemInfo; a headless 1280x720 Android phone with no touches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class Screen
    {
        static int w = 1280, h = 720;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    public static class Input
    {
        // The input axes the host holds (the `axis` command): name to value. Unknown axes read 0.
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        static Input() { EngineLoop.OnReset += Axes.Clear; }

        /// <summary>
        /// An axis the host never set reads 0 here; Unity throws for an axis name that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string axisName) { return Axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie " + path + " " + controlMode);
            // Logs the call and reports success without playing anything.
            return true;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        // Stable across runs; a host or test may set its own (one device a run).
        public static string deviceUniqueIdentifier { get; set; } = "3f6c2a9e8d1b4c7a9e0f5d2c1b8a7e6d";
    }
}
