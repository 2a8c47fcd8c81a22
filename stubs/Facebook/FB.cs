// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a local sign-in; answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        /// Host setting: the local user a login signs in as, "id:Name"; none: every login is cancelled.
        public static string LocalUser;
        /// Host setting: the local user's friends, "id:Name,id:Name"; none: no friends.
        public static string Friends;

        static FB()
        {
            EngineLoop.OnReset += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; } }

        /// Initialises on the next frame, restoring the session saved on this device by an earlier login of the same local user.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Later(() =>
            {
                IsInitialized = true;
                Session saved = Session.Load();
                (string id, string name) user = ParseUser();
                // Unlike the real SDK, the saved session comes from a JSON file in the data
                // folder, and it is restored only for the same LocalUser before its expiry.
                if (saved != null && saved.UserId == user.id && saved.Expires > DateTime.UtcNow)
                    AccessToken.CurrentAccessToken = new AccessToken(saved.Token, saved.UserId, saved.Expires, saved.Permissions, saved.Refreshed);
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() { CheckInit(); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

        public static void LogOut()
        {
            CheckInit();
            AccessToken.CurrentAccessToken = null;
            Session.Delete();
        }

        /// A Graph API request, answered on the next frame from the local user and what was posted (see Graph).
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            CheckInit();
            Dictionary<string, string> form = formData == null ? null : new Dictionary<string, string>(formData);
            Later(() =>
            {
                // Unlike the real SDK, no request goes out: a network judged unreachable by
                // Application.internetReachability fails at once with code -1, and Graph.Answer
                // answers everything else.
                FBResult r = Offline() ? FBResult.Failed("The network is not reachable.", -1) : Graph.Answer(query, method, form);
                callback?.Invoke(r);
            });
        }

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            CheckInit();
            List<string> asked = permissions == null ? new List<string>() : permissions.ToList();
            Later(() =>
            {
                (string id, string name) user = ParseUser();
                FBResult r;
                // No login dialog appears, unlike the real SDK: an unreachable network fails at
                // once, and with no LocalUser set every login reports cancelled.
                if (Offline()) r = FBResult.Failed("The network is not reachable.", -1);
                else if (user.id == null) r = new FBResult { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
                else
                {
                    AccessToken old = AccessToken.CurrentAccessToken;
                    // Every asked permission is granted and merged with the ones the same user
                    // already holds, whereas in the real dialog the user may refuse some.
                    IEnumerable<string> granted = old != null && old.UserId == user.id ? old.Permissions.Union(asked) : asked;
                    // The token string is made up here, with a new GUID on each login, rather than
                    // issued by Facebook.
                    var token = new AccessToken("FBLOCAL-" + user.id + "-" + Guid.NewGuid().ToString("N"), user.id, DateTime.UtcNow.AddDays(60), granted, DateTime.UtcNow);
                    AccessToken.CurrentAccessToken = token;
                    Session.Save(token);
                    r = FBResult.Of(new Dictionary<string, object>
                    {
                        { "access_token", token.TokenString }, { "user_id", token.UserId },
                        { "expiration_timestamp", ((DateTimeOffset)token.ExpirationTime).ToUnixTimeSeconds() },
                        { "permissions", string.Join(",", token.Permissions) }, { "callback_id", "1" }
                    });
                    r.AccessToken = token;
                }
                callback?.Invoke(r);
            });
        }

        internal static (string id, string name) ParseUser() { return ParseUser(LocalUser); }

        /// A user given as "id:Name" (or a bare id, named by it).
        internal static (string id, string name) ParseUser(string user)
        {
            string s = user?.Trim();
            if (string.IsNullOrEmpty(s)) return (null, null);
            int colon = s.IndexOf(':');
            return colon < 0 ? (s, s) : (s.Substring(0, colon), s.Substring(colon + 1));
        }

        static bool Offline() { return Application.internetReachability == NetworkReachability.NotReachable; }

        static void CheckInit()
        {
            if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
        }

        static void Later(Action a) { EngineLoop.Delay(0f, a); }

        /// The login kept on the device between runs, in the data folder.
        class Session
        {
            public string Token, UserId;
            public DateTime Expires;
            public DateTime? Refreshed;
            public List<string> Permissions;
            static string PathName { get { return Path.Combine(Application.persistentDataPath, "facebook-session.json"); } }

            internal static Session Load() { return File.Exists(PathName) ? JsonConvert.DeserializeObject<Session>(File.ReadAllText(PathName)) : null; }
            internal static void Delete() { if (File.Exists(PathName)) File.Delete(PathName); }
            internal static void Save(AccessToken t)
            {
                var s = new Session { Token = t.TokenString, UserId = t.UserId, Expires = t.ExpirationTime, Refreshed = t.LastRefresh, Permissions = t.Permissions.ToList() };
                File.WriteAllText(PathName, JsonConvert.SerializeObject(s));
            }
        }
    }
}
