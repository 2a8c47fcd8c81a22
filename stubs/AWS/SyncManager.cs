// Stand-in for the AWS Mobile SDK for Unity (Amazon.CognitoSync.SyncManager): datasets cached on the device and synced with a local "cloud".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.Model;
using Amazon.Runtime;

namespace Amazon.CognitoSync.SyncManager
{
    public class Record
    {
        internal Record(string key, string value, long syncCount, DateTime lastModified, bool modified)
        {
            Key = key; Value = value; SyncCount = syncCount; LastModifiedDate = lastModified; IsModified = modified;
        }
        public string Key { get; private set; }
        public string Value { get; private set; }
        public long SyncCount { get; private set; }
        public DateTime? LastModifiedDate { get; private set; }
        public bool IsModified { get; private set; }
    }

    public class SyncSuccessEventArgs : EventArgs
    {
        internal SyncSuccessEventArgs(List<Record> updatedRecords) { UpdatedRecords = updatedRecords; }
        /// The records the sync brought from the cloud.
        public List<Record> UpdatedRecords { get; private set; }
    }

    public class SyncFailureEventArgs : EventArgs
    {
        internal SyncFailureEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    public class CognitoSyncManager
    {
        internal readonly CognitoAWSCredentials credentials;
        readonly List<Dataset> open = new List<Dataset>();

        /// <summary>
        /// The endpoint is dropped here; the SDK manager sends its sync calls to that region.
        /// </summary>
        public CognitoSyncManager(CognitoAWSCredentials cognitoCredentials, RegionEndpoint endpoint) { credentials = cognitoCredentials; }
        public CognitoSyncManager(CognitoAWSCredentials cognitoCredentials, AmazonCognitoSyncConfig config) : this(cognitoCredentials, config?.RegionEndpoint) { }

        /// <summary>
        /// The name is not checked here; the SDK rejects a dataset name that is not 1 to 128
        /// characters of letters, digits, '_', '.', ':' and '-'.
        /// </summary>
        public Dataset OpenOrCreateDataset(string datasetName)
        {
            var d = new Dataset(datasetName, this);
            open.Add(d);
            return d;
        }

        /// Removes everything cached on the device (records of every identity, and the cached identity); the cloud keeps its copy.
        public void WipeData()
        {
            string device = Path.GetDirectoryName(LocalAws.PathOf("device", "x"));
            foreach (string dir in Directory.GetDirectories(device)) Directory.Delete(dir, true);
            credentials.Clear();
            foreach (Dataset d in open) d.Forget();
        }
    }

    /// Records cached on the device for the current identity. A sync sends the records changed here (they win over the cloud's:
    /// the last writer wins) and brings the ones changed in the cloud since the last sync.
    public class Dataset
    {
        internal class Stored { public string Value; public long SyncCount; public bool Modified; public DateTime LastModified; }

        const string Unknown = "unknown";
        readonly CognitoSyncManager manager;
        string identity;
        Dictionary<string, Stored> records;

        internal Dataset(string name, CognitoSyncManager manager) { Name = name; this.manager = manager; }

        public string Name { get; private set; }
        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;

        public string Get(string key) { return Records().TryGetValue(key, out Stored r) ? r.Value : null; }

        public IDictionary<string, string> GetAll() { return Records().Where(r => r.Value.Value != null).ToDictionary(r => r.Key, r => r.Value.Value); }

        public void Put(string key, string value)
        {
            Dictionary<string, Stored> all = Records();
            if (all.TryGetValue(key, out Stored r) && r.Value == value) return;
            if (r == null) all[key] = r = new Stored();
            r.Value = value; r.Modified = true; r.LastModified = DateTime.UtcNow;
            Save();
        }

        public void SynchronizeAsync() { LocalAws.Later(Synchronize); }

        ///

        internal void Forget() { identity = null; records = null; }

        string LocalFile(string id) { return LocalAws.PathOf("device", id, Name + ".json"); }
        string CloudFile(string id) { return LocalAws.PathOf("cloud", id, Name + ".json"); }
        void Save() { LocalAws.Write(LocalFile(identity), records); }

        /// The cache of the identity the device has now; records written before any identity was known go with the first one.
        Dictionary<string, Stored> Records()
        {
            string id = manager.credentials.GetCachedIdentityId() ?? Unknown;
            if (records != null && id == identity) return records;
            if (records != null && identity == Unknown)
            {
                var carried = records;
                File.Delete(LocalFile(Unknown));
                identity = id;
                records = LocalAws.Read<Dictionary<string, Stored>>(LocalFile(id));
                foreach (var r in carried.Where(r => r.Value.Modified)) records[r.Key] = r.Value;
                Save();
                return records;
            }
            identity = id;
            return records = LocalAws.Read<Dictionary<string, Stored>>(LocalFile(id));
        }

        void Synchronize()
        {
            if (LocalAws.Offline) { Fail(new NetworkException("Network connectivity unavailable.")); return; }
            manager.credentials.Resolve(out Exception error);
            if (error != null) { Fail(new NotAuthorizedException(error.Message)); return; }
            Dictionary<string, Stored> local = Records();
            var cloud = LocalAws.Read<Dictionary<string, Stored>>(CloudFile(identity));
            var updated = new List<Record>();
            foreach (var c in cloud)
            {
                local.TryGetValue(c.Key, out Stored l);
                // Local edits simply win here. The stub has no OnSyncConflict event, whereas the
                // SDK reports a record changed both on the device and in the cloud as a conflict
                // for the game to resolve.
                if ((l == null || !l.Modified) && c.Value.SyncCount > (l?.SyncCount ?? 0))
                {
                    local[c.Key] = new Stored { Value = c.Value.Value, SyncCount = c.Value.SyncCount, LastModified = c.Value.LastModified };
                    updated.Add(new Record(c.Key, c.Value.Value, c.Value.SyncCount, c.Value.LastModified, false));
                }
            }
            foreach (var l in local.Where(l => l.Value.Modified))
            {
                long count = (cloud.TryGetValue(l.Key, out Stored c) ? c.SyncCount : 0) + 1;
                cloud[l.Key] = new Stored { Value = l.Value.Value, SyncCount = count, LastModified = l.Value.LastModified };
                l.Value.SyncCount = count;
                l.Value.Modified = false;
            }
            LocalAws.Write(CloudFile(identity), cloud);
            Save();
            OnSyncSuccess?.Invoke(this, new SyncSuccessEventArgs(updated));
        }

        void Fail(Exception e) { OnSyncFailure?.Invoke(this, new SyncFailureEventArgs(e)); }
    }
}
