// Stand-in for UnityEngine (Application: the player's platform, paths and settings, set by the host).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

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
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get; set; } = "1.0";
        public static string persistentDataPath { get { Directory.CreateDirectory(dataFolder); return dataFolder; } }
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
