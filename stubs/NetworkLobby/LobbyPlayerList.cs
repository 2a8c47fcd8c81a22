// Stand-in for Prototype.NetworkLobby (Unity's network lobby sample as the game edited it: the lobby's player rows).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prototype.NetworkLobby
{
    [Serializable]
    public class LobbyPlayerList
    {
        public List<GameObject> players = new List<GameObject>();

        public void AddPlayer(GameObject player) { if (player != null && !players.Contains(player)) players.Add(player); }
        public void RemovePlayer(GameObject player) { players.Remove(player); }
    }
}
