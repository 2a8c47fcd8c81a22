using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The player's Facebook friends cached in a file of the data folder. MyFB writes it from a
    /// worker thread; NetworkManager reads it to ask Photon for the friends' status.
    /// </summary>
    [Serializable]
    public class FBFriendsData
    {
        private const string FileName = "fbFriends.json";
        private static readonly object fileLock = new object();

        public Friend[] Friends = new Friend[0];

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        public static bool IsFileExists()
        {
            lock (fileLock)
            {
                return File.Exists(FilePath);
            }
        }

        /// <summary>
        /// The cached friends; an empty list when the file is missing or cannot be read.
        /// </summary>
        public static FBFriendsData Load()
        {
            lock (fileLock)
            {
                FBFriendsData data = null;
                try
                {
                    if (File.Exists(FilePath))
                        data = JsonConvert.DeserializeObject<FBFriendsData>(File.ReadAllText(FilePath));
                }
                catch (Exception e)
                {
                    DebugHelper.LogError("Friends file not read: " + e.Message);
                }
                if (data == null)
                    data = new FBFriendsData();
                if (data.Friends == null)
                    data.Friends = new Friend[0];
                return data;
            }
        }

        public void Save(FBFriendsData data)
        {
            lock (fileLock)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
            }
        }
    }
}
