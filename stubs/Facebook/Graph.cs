// Stand-in for the Facebook Graph API behind FB.API: answered from the local user and the scores posted on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    static class Graph
    {
        class Score { public string name; public long score; }

        static string ScoresPath { get { return Path.Combine(Application.persistentDataPath, "facebook-scores.json"); } }

        static Dictionary<string, Score> LoadScores()
        {
            return File.Exists(ScoresPath) ? JsonConvert.DeserializeObject<Dictionary<string, Score>>(File.ReadAllText(ScoresPath)) : new Dictionary<string, Score>();
        }

        internal static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> form)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            if (!FB.IsLoggedIn) return FBResult.Failed("An active access token must be used to query information about the current user.", 2500);
            (string id, string name) me = (token.UserId, FB.ParseUser().id == token.UserId ? FB.ParseUser().name : token.UserId);

            string q = (query ?? "").Trim();
            int mark = q.IndexOf('?');
            var args = new Dictionary<string, string>();
            if (mark >= 0)
                foreach (string pair in q.Substring(mark + 1).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    if (eq < 0) args[Uri.UnescapeDataString(pair)] = "";
                    else args[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            string[] path = (mark >= 0 ? q.Substring(0, mark) : q).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (path.Length == 0) return FBResult.Failed("Unsupported get request.", 100);
            string node = path[0] == "me" ? me.id : path[0];
            Dictionary<string, Score> scores = LoadScores();
            // Only the local user and ids that posted a score here are known objects. Any other id
            // has no name and is reported as not existing, where the real Graph API would look it
            // up.
            string nodeName = node == me.id ? me.name : scores.TryGetValue(node, out Score known) ? known.name : null;

            if (path.Length == 1)
            {
                if (method != HttpMethod.GET || nodeName == null) return FBResult.Failed("Unsupported " + method.ToString().ToLowerInvariant() + " request. Object with ID '" + node + "' does not exist.", 100);
                var body = new Dictionary<string, object>();
                string fields = args.TryGetValue("fields", out string f) ? f : "id,name";
                foreach (string field in SplitTop(fields))
                {
                    string fieldName = field.Split('.', '(')[0].Trim();
                    switch (fieldName)
                    {
                        case "id": body["id"] = node; break;
                        case "name": body["name"] = nodeName; break;
                        case "picture": body["picture"] = Picture(Modifier(field, "width", 50), Modifier(field, "height", 50)); break;
                        case "friends": body["friends"] = FriendList(true, scores); break;
                        case "invitable_friends": body["invitable_friends"] = FriendList(false, scores); break;
                        case "email": break;  // the local user has no e-mail address to give
                        default: return FBResult.Failed("(#100) Tried accessing nonexisting field (" + fieldName + ")", 100);
                    }
                }
                if (!body.ContainsKey("id")) body["id"] = node;
                return FBResult.Of(body);
            }

            string edge = path[1];
            if (path.Length == 2 && edge == "picture")
            {
                int size = args.TryGetValue("type", out string type) ? type == "large" ? 200 : type == "normal" ? 100 : 50 : 50;
                int w = Int(args, "width", size), h = Int(args, "height", size);
                if (args.TryGetValue("redirect", out string redirect) && (redirect == "false" || redirect == "0")) return FBResult.Of(Picture(w, h));
                // Without redirect=false the picture comes back as a Texture, as the SDK does for
                // an image reply, but this texture is blank at the asked size and RawResult is
                // empty.
                return new FBResult { RawResult = "", ResultDictionary = new Dictionary<string, object>(), Texture = new Texture2D(w, h) { name = "facebook picture " + node } };
            }
            if (path.Length == 2 && (edge == "friends" || edge == "invitable_friends") && method == HttpMethod.GET) return FBResult.Of(FriendList(edge == "friends", scores));
            if (path.Length == 2 && edge == "scores")
            {
                // The app's scores are every score in this machine's file, highest first, not the
                // ones Facebook holds for the user and friends.
                if (node == "app" && method == HttpMethod.GET)
                    return FBResult.Of(new Dictionary<string, object> { { "data", scores.OrderByDescending(s => s.Value.score).Select(s => Entry(s.Key, s.Value)).ToList<object>() } });
                if (nodeName == null) return FBResult.Failed("Unsupported get request. Object with ID '" + node + "' does not exist.", 100);
                if (method == HttpMethod.GET)
                {
                    var data = new List<object>();
                    if (scores.TryGetValue(node, out Score s)) data.Add(Entry(node, s));
                    return FBResult.Of(new Dictionary<string, object> { { "data", data } });
                }
                if (node != me.id) return FBResult.Failed("(#200) Only the user's own scores can be changed.", 200);
                if (!token.Permissions.Contains("publish_actions")) return FBResult.Failed("(#200) Requires extended permission: publish_actions", 200);
                if (method == HttpMethod.POST)
                {
                    if (form == null || !form.TryGetValue("score", out string text) || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value))
                        return FBResult.Failed("(#100) The parameter score is required and must be an integer.", 100);
                    scores[me.id] = new Score { name = me.name, score = value };
                }
                else scores.Remove(me.id);
                // The scores are kept in facebook-scores.json in the data folder rather than on
                // Facebook, so only logins on this device see them.
                File.WriteAllText(ScoresPath, JsonConvert.SerializeObject(scores));
                return FBResult.Of(new Dictionary<string, object> { { "success", true } });
            }
            return FBResult.Failed("Unsupported " + method.ToString().ToLowerInvariant() + " request.", 100);
        }

        static Dictionary<string, object> Entry(string id, Score s)
        {
            return new Dictionary<string, object> { { "score", s.score }, { "user", new Dictionary<string, object> { { "id", id }, { "name", s.name } } } };
        }

        /// A blank picture: no address, as for a user without one.
        static Dictionary<string, object> Picture(int width, int height)
        {
            return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "height", (long)height }, { "width", (long)width }, { "is_silhouette", true }, { "url", "" } } } };
        }

        /// The local user's friends (FB.Friends): those who posted a score here play the game and are the "friends";
        /// the others are the invitable ones.
        static Dictionary<string, object> FriendList(bool players, Dictionary<string, Score> scores)
        {
            var data = new List<object>();
            foreach (string friend in (FB.Friends ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                (string id, string name) user = FB.ParseUser(friend);
                if (scores.ContainsKey(user.id) != players) continue;
                data.Add(new Dictionary<string, object> { { "id", user.id }, { "name", user.name }, { "picture", Picture(50, 50) } });
            }
            var list = new Dictionary<string, object> { { "data", data } };
            if (players) list["summary"] = new Dictionary<string, object> { { "total_count", (long)data.Count } };
            return list;
        }

        /// Splits "a,b.fields(c,d),e" on the commas outside parentheses.
        static IEnumerable<string> SplitTop(string fields)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || (fields[i] == ',' && depth == 0))
                {
                    string part = fields.Substring(start, i - start).Trim();
                    if (part.Length > 0) yield return part;
                    start = i + 1;
                }
                else if (fields[i] == '(') depth++;
                else if (fields[i] == ')') depth--;
            }
        }

        /// Reads ".name(value)" from a field such as "picture.fields(url).height(256).width(256)".
        static int Modifier(string field, string name, int fallback)
        {
            int at = field.IndexOf("." + name + "(", StringComparison.Ordinal);
            if (at < 0) return fallback;
            int open = at + name.Length + 2, close = field.IndexOf(')', open);
            return close > open && int.TryParse(field.Substring(open, close - open), out int v) ? v : fallback;
        }

        static int Int(Dictionary<string, string> args, string key, int fallback)
        {
            return args.TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : fallback;
        }
    }
}
