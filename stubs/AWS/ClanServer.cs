// Stand-in for the clan server (a game server), kept with the AWS stand-in's local store.
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.DynamoDBv2.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ClanServer
{
    /// The server's player records (uid, gametitle, gamestate, kills, in DynamoDB attribute form) and clan records
    /// (clanid, display_name, iconid, member_count, members, warwin, warloss) kept in the local "cloud"
    /// (aws/cloud/clanserver/users.json and clans.json); answers come on the next frame. An empty server knows no players
    /// and no clans.
    public static class ClanServerClient
    {
        /// Answers the records of the players whose ids the body names (a JSON array of ids) as a JSON array, in the body's order;
        /// ids the server does not know are left out.
        public static void GetUsers(string body, Action<string> onAnswer, Action<string> onError)
        {
            LocalAws.Later(() =>
            {
                if (LocalAws.Offline) { onError?.Invoke("Network unreachable: the clan server cannot be reached."); return; }
                List<string> ids;
                try { ids = JsonConvert.DeserializeObject<List<string>>(body ?? "") ?? new List<string>(); }
                catch (JsonException e) { onError?.Invoke("Bad request: the body must be a JSON array of ids (" + e.Message + ")."); return; }
                var users = LocalAws.Read<List<Dictionary<string, AttributeValue>>>(LocalAws.PathOf("cloud", "clanserver", "users.json"));
                var found = ids.Select(id => users.FirstOrDefault(u => u.TryGetValue("uid", out AttributeValue v) && v != null && v.S == id))
                    .Where(u => u != null).ToList();
                Debug.Log("Clan server: users " + found.Count + " of " + ids.Count);
                onAnswer?.Invoke(JsonConvert.SerializeObject(found, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            });
        }

        /// Answers the clan records as a JSON array, the most war wins first.
        public static void GetTopClans(Action<string> onAnswer, Action<string> onError)
        {
            LocalAws.Later(() =>
            {
                if (LocalAws.Offline) { onError?.Invoke("Network unreachable: the clan server cannot be reached."); return; }
                var clans = LocalAws.Read<List<JObject>>(LocalAws.PathOf("cloud", "clanserver", "clans.json"));
                Debug.Log("Clan server: top clans " + clans.Count);
                onAnswer?.Invoke(JsonConvert.SerializeObject(clans.OrderByDescending(c => (long?)c.SelectToken("warwin.N") ?? 0)));
            });
        }
    }
}
