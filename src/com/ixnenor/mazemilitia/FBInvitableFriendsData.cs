using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The Facebook friends the player can invite (with their picture addresses), cached in a
    /// file of the data folder. MyFB writes it from a worker thread.
    /// </summary>
    [Serializable]
    public class FBInvitableFriendsData
    {
        private const string FileName = "fbInvitableFriends.json";
        private static readonly object fileLock = new object();

        public Friend[] Friends = new Friend[0];

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        public static bool isFileExists()
        {
            lock (fileLock)
            {
                return File.Exists(FilePath);
            }
        }

        /// <summary>
        /// The cached friends; an empty list when the file is missing or cannot be read.
        /// </summary>
        public static FBInvitableFriendsData Load()
        {
            lock (fileLock)
            {
                FBInvitableFriendsData data = null;
                try
                {
                    if (File.Exists(FilePath))
                        data = JsonConvert.DeserializeObject<FBInvitableFriendsData>(File.ReadAllText(FilePath));
                }
                catch (Exception e)
                {
                    DebugHelper.LogError("Invitable friends file not read: " + e.Message);
                }
                if (data == null)
                    data = new FBInvitableFriendsData();
                if (data.Friends == null)
                    data.Friends = new Friend[0];
                return data;
            }
        }

        public void Save(FBInvitableFriendsData data)
        {
            lock (fileLock)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
            }
        }
    }
}
