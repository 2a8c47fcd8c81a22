// Stand-in for Firebase Remote Config: the game's defaults, overridden by remoteconfig.json in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigValue
    {
        readonly string text;
        readonly bool absent;
        internal ConfigValue(string text, bool absent) { this.text = text; this.absent = absent; }

        public string StringValue { get { return text ?? ""; } }
        /// As in Firebase's C# API: a static (absent) value is "", which reads as false; as a number it throws FormatException,
        /// like any text that is no number.
        public long LongValue { get { return Convert.ToInt64(StringValue.Trim(), CultureInfo.InvariantCulture); } }
        public double DoubleValue { get { return Convert.ToDouble(StringValue.Trim(), CultureInfo.InvariantCulture); } }
    }

    public class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
    }

    public static class FirebaseRemoteConfig
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        /// The values GetValue answers; null until the session's first read.
        static Dictionary<string, string> fetched, active;
        static ConfigInfo info = new ConfigInfo();

        static FirebaseRemoteConfig()
        {
            EngineLoop.OnReset += () => { lock (gate) { defaults.Clear(); fetched = null; active = null; info = new ConfigInfo(); } };
        }

        /// The file the fetch reads: a JSON object of key to value.
        static string RemoteFile { get { return Path.Combine(Application.persistentDataPath, "remoteconfig.json"); } }

        public static ConfigInfo Info { get { lock (gate) return info; } }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (gate)
            {
                defaults.Clear();
                foreach (var kv in values) defaults[kv.Key] = Text(kv.Value);
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                // Firebase keeps the values activated in an earlier session on the device: a session starts with them.
                if (active == null) active = ReadRemoteFile();
                if (active.TryGetValue(key, out string remote)) return new ConfigValue(remote, false);
                if (defaults.TryGetValue(key, out string local)) return new ConfigValue(local, false);
                return new ConfigValue("", true);
            }
        }

        /// Reads the remote values (remoteconfig.json, or none) into the fetched set; the task has completed successfully when returned.
        /// With no network the fetch fails: the task is faulted and the last fetch status is Failure (Error).
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                lock (gate) info = new ConfigInfo { FetchTime = info.FetchTime, LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error };
                return Task.FromException(new Exception("Remote config fetch failed: no network"));
            }
            var values = ReadRemoteFile();
            lock (gate)
            {
                fetched = values;
                info = new ConfigInfo { FetchTime = DateTime.UtcNow, LastFetchStatus = LastFetchStatus.Success };
            }
            return Task.CompletedTask;
        }

        /// Makes the last fetched values the ones GetValue answers; false when there was nothing new to activate.
        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null) return false;
                active = fetched;
                fetched = null;
                return true;
            }
        }

        static Dictionary<string, string> ReadRemoteFile()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(RemoteFile))
                foreach (var p in JObject.Parse(File.ReadAllText(RemoteFile)).Properties())
                    values[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : Text(p.Value.ToObject<object>());
            return values;
        }

        static string Text(object value)
        {
            switch (value)
            {
                case null: return "";
                case bool b: return b ? "true" : "false";
                case string s: return s;
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }
    }
}
