// Stand-in for the Facebook SDK for Unity (Facebook.Unity): access token, results and helpers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime; LastRefresh = lastRefresh;
            Permissions = new List<string>(permissions);
        }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public DateTime? LastRefresh { get; private set; }
        /// A List<string> underneath, as the SDK's is.
        public IEnumerable<string> Permissions { get; private set; }
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    class FBResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }

        internal static FBResult Of(Dictionary<string, object> body)
        {
            // RawResult is serialised from the dictionary, the reverse of the real SDK, which
            // parses its dictionary from the raw JSON reply.
            return new FBResult { ResultDictionary = body, RawResult = Newtonsoft.Json.JsonConvert.SerializeObject(body) };
        }

        internal static FBResult Failed(string message, int code)
        {
            // Every error is typed OAuthException whatever its code, whereas the real Graph API
            // reports several error types.
            var body = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", (long)code } } } };
            return new FBResult { Error = message, ResultDictionary = body, RawResult = Newtonsoft.Json.JsonConvert.SerializeObject(body) };
        }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object found) && found is T t) { value = t; return true; }
            value = default(T);
            return false;
        }
    }
}
