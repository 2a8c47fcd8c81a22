// Stand-in for the AWS Mobile SDK for Unity (namespace Amazon): regions, the Unity initializer, and the local store behind the clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1"), USWest2 = new RegionEndpoint("us-west-2"),
            EUWest1 = new RegionEndpoint("eu-west-1"), APSouth1 = new RegionEndpoint("ap-south-1"), APNortheast1 = new RegionEndpoint("ap-northeast-1");
        static readonly RegionEndpoint[] all = { USEast1, USWest2, EUWest1, APSouth1, APNortheast1 };

        RegionEndpoint(string systemName) { SystemName = systemName; }
        public string SystemName { get; private set; }
        public static RegionEndpoint GetBySystemName(string systemName) { return all.FirstOrDefault(r => r.SystemName == systemName) ?? new RegionEndpoint(systemName); }
        public override string ToString() { return SystemName; }
    }

    /// The SDK's main-thread dispatcher; here every answer already comes in the frame loop.
    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject gameObject) { }
    }

    /// The "cloud" (aws/cloud) and the device cache (aws/device) in the data folder, and the next-frame answers.
    static class LocalAws
    {
        static readonly List<Action> whenOnline = new List<Action>();

        static LocalAws()
        {
            EngineLoop.OnUpdate += Run;
            EngineLoop.OnReset += () => whenOnline.Clear();
        }

        internal static bool Offline { get { return Application.internetReachability == NetworkReachability.NotReachable; } }
        internal static void Later(Action a) { EngineLoop.Delay(0f, a); }

        static void Run()
        {
            if (Offline || whenOnline.Count == 0) return;
            Action[] due = whenOnline.ToArray();
            whenOnline.Clear();
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { EngineLoop.ReportException(e); }
            }
        }

        /// A file under aws/ in the data folder; each part is made safe for a file name (identity ids hold ':').
        internal static string PathOf(params string[] parts)
        {
            string path = Path.Combine(new[] { Application.persistentDataPath, "aws" }.Concat(parts.Select(p => string.Concat(p.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ':' ? '_' : c)))).ToArray());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        internal static T Read<T>(string path) where T : new() { return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) ?? new T() : new T(); }
        internal static void Write(string path, object value) { File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented)); }
    }
}
