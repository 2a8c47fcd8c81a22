// The host's `other` command: players on other devices, through the Photon stand-in's server (PhotonNetwork.TestServer),
// and another device's LAN game, through the UNET stand-in's discovery.
using System.IO;
using System.Linq;
using Ixnenor.MazeMilitia.Communication;
using UnityEngine;
using UnityEngine.Networking;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace MazeMilitia.Host
{
    static class OtherPlayers
    {
        /// `other join <name>`: that player joins this player's room. `other say <name> <text>`: a player of this room sends
        /// the room a chat message. `other room <room> <mode> <maze> <size> [players]`: another player's room, with that many
        /// players in it (default 1: its maker). `other lan <maze> <mode>`: another device hosts a LAN game of that maze and mode.
        public static void Run(string rest, TextWriter output)
        {
            string[] w = rest.Split(' ');
            Room room = PhotonNetwork.room;
            if (w[0] == "room")
            {
                PhotonNetwork.TestServer.AddRoom(w[1], new Hashtable { { "gm", w[2] }, { "maze", w[3] } }, byte.Parse(w[4]),
                    w.Length > 5 ? int.Parse(w[5]) : 1, TypedLobby.Default);
                output.WriteLine("room " + w[1] + " made");
            }
            else if (w[0] == "lan")
            {
                // Its discovery keeps UNET's port, key and version, as the game's does, and broadcasts the match settings the
                // game's own host sends (the mode is not among them) until the run ends.
                var device = new GameObject("OtherDevice").AddComponent<NetworkDiscovery>();
                Object.DontDestroyOnLoad(device.gameObject);
                device.broadcastData = new GameStartData { MazeName = w[1] }.SerializeGameStartData();
                output.WriteLine(device.Initialize() && device.StartAsOtherDevice() ? "a " + w[2] + " game on " + w[1] + " is on the LAN" : "no broadcast");
            }
            else if (room == null) output.WriteLine("not in a room");
            else if (w[0] == "join") output.WriteLine(PhotonNetwork.TestServer.AddPlayer(room.Name, w[1]).NickName + " joined " + room.Name);
            else if (w[0] == "say" && PhotonNetwork.otherPlayers.FirstOrDefault(p => p.NickName == w[1]) is PhotonPlayer sender)
            {
                // The room chat's broadcast event (PhotonChatPeer), as the other player's game raises it.
                PhotonNetwork.TestServer.RaiseEvent(room.Name, sender.ID, 2, string.Join(" ", w.Skip(2)));
                output.WriteLine(sender.NickName + " said it");
            }
            else output.WriteLine("no other player " + w[1]);
        }
    }
}
