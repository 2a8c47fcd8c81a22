// Stand-in for UnityEngine (Application: the player's platform, paths and settings, set by the host).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 43 }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        static string dataFolder = Path.GetFullPath("save");

        /// The data folder: persistentDataPath, PlayerPrefs and the service stand-ins' stores live here.
        public static string DataFolder
        {
            get { return dataFolder; }
            set { dataFolder = Path.GetFullPath(value); Directory.CreateDirectory(dataFolder); PlayerPrefs.Forget(); }
        }
        /// Set by the host: whether the network is reachable.
        public static bool NetworkReachable = true;
        /// Set by the host: called by Quit.
        public static Action OnQuit;

        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get { return "com.ixnenor.mazemilitia"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get { return "Maze Militia"; } }
        public static string companyName { get { return "Ixnenor"; } }
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(dataFolder); return dataFolder; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.Broadcast("OnApplicationQuit");
            OnQuit?.Invoke();
        }
    }
}
