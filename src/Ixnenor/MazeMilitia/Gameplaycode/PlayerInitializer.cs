using System.Collections;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Starts a player that has no network behind it (PrefabManager adds this to the offline and
    /// AI player), the way a networked player is started when its name arrives: the player gets
    /// an id and a name, registers with the GameManager, and the local player initialises itself.
    /// An AI player is also shown (a player that is not local starts hidden) and takes damage
    /// once each round's freeze time has passed.
    /// </summary>
    public class PlayerInitializer : MonoBehaviour
    {
        public PlayerManager player;

        /// <summary>
        /// Offline players get ids 1, 2, 3 ... in the order they start, so no two of them share a
        /// UniqueId.
        /// </summary>
        private static int _nextPlayerId = 1;

        private bool _isFreezeTimeRegistered;

        private IEnumerator Start()
        {
            int id = _nextPlayerId++;
            player.playerId.Mediator.Id = id;

            string playerName = player.IsAI ? "Bot" : DataManager.Instance.Gamedata.playerProfile.playerName;
            if (string.IsNullOrEmpty(playerName))
            {
                playerName = "Player";
            }
            player.playerId.SetReceivedPlayerName(playerName);

            if (player.IsAI)
            {
                // PlayerManager hides a player that is not local while it starts; it is shown
                // once its events are registered.
                while (!player.eventRegistered)
                {
                    yield return null;
                }
                player.ShowPlayer();

                while (GameManager.Instance == null)
                {
                    yield return null;
                }
                GameManager.Instance.freezeTimePassed += player.OnFreezeTimePassed;
                _isFreezeTimeRegistered = true;
            }
        }

        private void Awake()
        {
            // The reference may still point at the prefab the player was copied from.
            if (player == null || player.gameObject != gameObject)
            {
                player = GetComponent<PlayerManager>();
            }
        }

        private void OnDestroy()
        {
            if (_isFreezeTimeRegistered && GameManager.Instance)
            {
                GameManager.Instance.freezeTimePassed -= player.OnFreezeTimePassed;
            }
        }
    }
}
