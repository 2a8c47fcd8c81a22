using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Puts the local player into an online maze. Once the room is joined and the maze's
    /// GameManager is up, the player prefab is readied for online play, instantiated over the
    /// network at a spawn point, and given the player's name: the name reaching the player starts
    /// its initialisation, as the lobby hook's names do on LAN. Whenever the room changes (a
    /// player joins, the master client changes) the name is sent again, so the local player sends
    /// its whole state again for the others.
    /// </summary>
    public class PhotonPlayerInstantiation : Photon.PunBehaviour
    {
        public static PhotonPlayerInstantiation Instance;

        /// <summary>
        /// The Resources path of the player prefab, the one PrefabManager loads and readies.
        /// </summary>
        private const string PlayerPrefabName = "PlayerPrefab";

        /// <summary>
        /// Seconds between spawning the player and sending its name, giving the spawned player
        /// time to set itself up.
        /// </summary>
        public float nameSendDelay = 2f;

        private PlayerManager _localPlayer;
        private bool _nameSent;
        private CoroutineHandle _spawnRoutine;

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, false);
        }

        void Start()
        {
            _spawnRoutine = Timing.RunCoroutine(SpawnLocalPlayer().CancelWithDestroy(gameObject));
        }

        /// <summary>
        /// Waits, a frame at a time, for the room, the GameManager of the maze and the player
        /// prefab (loaded here unless a load is already running), then spawns the local player
        /// once.
        /// </summary>
        IEnumerator<float> SpawnLocalPlayer()
        {
            while (!PhotonNetwork.inRoom || !GameManager.Instance || !PrefabManager.Instance)
            {
                yield return Timing.WaitForOneFrame;
            }
            PrefabManager.Instance.LoadPlayerPrefab();
            while (!PrefabManager.Instance.playerPrefabLoaded)
            {
                yield return Timing.WaitForOneFrame;
            }

            // Readies the shared prefab with the Photon twins before the network copies it.
            if (PrefabManager.Instance.GetOnlinePlayerPrefab() == null)
            {
                DebugHelper.LogError("Online player prefab could not be loaded");
                yield break;
            }

            Vector3 spawnPosition = GameManager.Instance.GetSpawnPositionAt(GetSpawnIndex());
            GameObject playerObject = PhotonNetwork.Instantiate(PlayerPrefabName, spawnPosition, Constants.quaternionIdentity, 0);
            if (playerObject == null)
            {
                yield break;
            }
            _localPlayer = playerObject.GetComponent<PlayerManager>();
            DebugHelper.Log("Local player instantiated in room at " + spawnPosition, GetType().Name);

            yield return Timing.WaitForSeconds(nameSendDelay);
            SendLocalPlayerName();
        }

        /// <summary>
        /// The local player's place among the room's players ordered by id, so players who
        /// arrive together start at different spawn points.
        /// </summary>
        private int GetSpawnIndex()
        {
            PhotonPlayer[] players = PhotonNetwork.playerList;
            int index = 0;
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].ID < PhotonNetwork.player.ID)
                {
                    index++;
                }
            }
            return index;
        }

        /// <summary>
        /// The name goes to every player in the room, this one included; on the local player the
        /// first name initialises it and a later one makes it send its state again.
        /// </summary>
        private void SendLocalPlayerName()
        {
            if (!_localPlayer || !PhotonNetwork.inRoom)
            {
                return;
            }
            _localPlayer.playerId.PlayerName = PhotonNetwork.playerName;
            _nameSent = true;
        }

        /// <summary>
        /// A newcomer has none of the local player's state yet.
        /// </summary>
        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            if (_nameSent)
            {
                SendLocalPlayerName();
            }
        }

        /// <summary>
        /// The old master left the room; what it held of the local player goes to the new master
        /// and the others again.
        /// </summary>
        public void MasterClientBadlayo()
        {
            if (_nameSent)
            {
                SendLocalPlayerName();
            }
        }

        /// <summary>
        /// Photon removes the player's networked objects with the room; a spawn still waiting is
        /// dropped and the local player forgotten.
        /// </summary>
        public void LeftRoom()
        {
            Timing.KillCoroutines(_spawnRoutine);
            _localPlayer = null;
            _nameSent = false;
        }
    }
}
