// Stand-in for the AWS Mobile SDK for Unity (Amazon.CognitoIdentity): identities kept in the data folder, logins linked to them.
using System;
using System.Collections.Generic;
using System.Net;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class AmazonCognitoIdentityResult<T>
    {
        internal AmazonCognitoIdentityResult(T response, Exception exception) { Response = response; Exception = exception; }
        public T Response { get; private set; }
        public Exception Exception { get; private set; }
    }

    public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

    /// The identity of this device (cached as the SDK caches it) or of the logins added; a login seen for the first time
    /// is linked to the identity the device already has, as Cognito links a new login to an unauthenticated identity.
    public class CognitoAWSCredentials : AWSCredentials
    {
        class Pool { public Dictionary<string, string> logins = new Dictionary<string, string>(); }
        class Device { public string identityId; }

        readonly Dictionary<string, string> logins = new Dictionary<string, string>();
        readonly RegionEndpoint region;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
            this.region = region ?? RegionEndpoint.USEast1;
        }

        public string IdentityPoolId { get; private set; }
        string PoolFile { get { return LocalAws.PathOf("cloud", "identities-" + IdentityPoolId + ".json"); } }
        string DeviceFile { get { return LocalAws.PathOf("device", "identity-" + IdentityPoolId + ".json"); } }

        public void AddLogin(string providerName, string token) { logins[providerName] = token; }
        public void RemoveLogin(string providerName) { logins.Remove(providerName); }

        public string GetCachedIdentityId() { return LocalAws.Read<Device>(DeviceFile).identityId; }

        /// Forgets the cached identity on this device; the logins stay.
        public void Clear() { LocalAws.Write(DeviceFile, new Device()); }

        public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
        {
            LocalAws.Later(() =>
            {
                string id = Resolve(out Exception error);
                callback?.Invoke(new AmazonCognitoIdentityResult<string>(id, error));
            });
        }

        /// Asks the (local) service for the identity of the current logins, caching it on the device.
        internal string Resolve(out Exception error)
        {
            error = null;
            string cached = GetCachedIdentityId();
            if (LocalAws.Offline)
            {
                if (cached != null && logins.Count == 0) return cached;
                error = new AmazonServiceException("Network unreachable: the identity service cannot be reached.", HttpStatusCode.ServiceUnavailable);
                return null;
            }
            Pool pool = LocalAws.Read<Pool>(PoolFile);
            string id = null;
            var keys = new List<string>();
            foreach (var login in logins)
            {
                string subject = Subject(login.Key, login.Value);
                if (subject == null)
                {
                    error = new AmazonServiceException("Invalid login token for " + login.Key + ".", HttpStatusCode.BadRequest);
                    return null;
                }
                string key = login.Key + "|" + subject;
                keys.Add(key);
                if (id == null && pool.logins.TryGetValue(key, out string linked)) id = linked;
            }
            if (id == null && cached != null && !pool.logins.ContainsValue(cached)) id = cached;
            if (id == null) id = region.SystemName + ":" + Guid.NewGuid().ToString();
            foreach (string key in keys) pool.logins[key] = id;
            LocalAws.Write(PoolFile, pool);
            LocalAws.Write(DeviceFile, new Device { identityId = id });
            return id;
        }

        /// Who a login token stands for. Facebook tokens are those the Facebook stand-in issues ("FBLOCAL-<userId>-<nonce>").
        static string Subject(string provider, string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            if (provider != "graph.facebook.com") return token;
            if (!token.StartsWith("FBLOCAL-", StringComparison.Ordinal)) return null;
            int end = token.LastIndexOf('-');
            return end > 8 ? token.Substring(8, end - 8) : null;
        }
    }
}
