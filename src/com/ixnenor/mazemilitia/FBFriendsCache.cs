using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// A list of Facebook friends cached in a file of the data folder (FBFriendsData,
    /// FBInvitableFriendsData), each list in a file of its own. MyFB writes it from a worker thread.
    /// </summary>
    [Serializable]
    public abstract class FBFriendsCache<T> where T : FBFriendsCache<T>, new()
    {
        private static readonly object fileLock = new object();

        public Friend[] Friends = new Friend[0];

        protected abstract string FileName { get; }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, new T().FileName); }
        }

        protected static bool FileExists()
        {
            lock (fileLock)
            {
                return File.Exists(FilePath);
            }
        }

        /// <summary>
        /// The cached friends; an empty list when the file is missing or cannot be read.
        /// </summary>
        public static T Load()
        {
            lock (fileLock)
            {
                T data = null;
                try
                {
                    if (File.Exists(FilePath))
                        data = JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath));
                }
                catch (Exception e)
                {
                    DebugHelper.LogError(new T().FileName + " not read: " + e.Message);
                }
                if (data == null)
                    data = new T();
                if (data.Friends == null)
                    data.Friends = new Friend[0];
                return data;
            }
        }

        public void Save(T data)
        {
            lock (fileLock)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
            }
        }
    }
}
