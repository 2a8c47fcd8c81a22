/*
 * Links a player config participant to a second participant on the same object, so that the avatar
 * id and the equipped-items string are sent through that participant and received values reach the
 * local config. The constructor sets this mediator on every participant it finds and keeps any
 * participant other than the given config as the networked peer. Sends are dropped when there is
 * no peer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class PlayerConfigMediator {

		private IPlayerConfigParticipant _playerConfig, _playerConfigNetworked;

		public PlayerConfigMediator(IPlayerConfigParticipant playerConfig) {
			this._playerConfig = playerConfig;

			// The cast throws InvalidCastException if the participant is not a PlayerConfig
			// component.
			IList<IPlayerConfigParticipant> playerConfigParticipants = InterfaceHelper.GetInterfaceComponents<IPlayerConfigParticipant> ((PlayerConfig)playerConfig);
			for (int i = 0; i < playerConfigParticipants.Count; i++) {
				playerConfigParticipants [i].Mediator = this;
				if ((playerConfigParticipants [i] as PlayerConfig) != playerConfig) {
					_playerConfigNetworked = playerConfigParticipants [i];
				}
			}
		}

		/// <summary>
		/// The instance stays reachable only through the Mediator properties set in the
		/// constructor.
		/// </summary>
		public static void CreateInstance(IPlayerConfigParticipant transformSync) {
			PlayerConfigMediator playerController = new PlayerConfigMediator (transformSync);
		}

		public bool IsLocalPlayer() {
			// True when there is no peer or the peer reports itself local, and the config is not
			// AI.
			return (_playerConfigNetworked == null || _playerConfigNetworked.IsLocalPlayer()) && !_playerConfig.IsAI;
		}

		public void SendPlayerAvatarId(byte playerId) {
			if (_playerConfigNetworked != null) {
				_playerConfigNetworked.SendPlayerAvatarId (playerId);
			}
		}

		public void ReceivePlayerAvatarId(byte playerId) {
			if (_playerConfig != null) {
				_playerConfig.ReceivePlayerAvatarId (playerId);
			}
		}

		public void SendEquippedItems(string pItems) {
			if (_playerConfigNetworked != null) {
				_playerConfigNetworked.SendEquippedItems (pItems);
			}
		}

		public void ReceiveEquippedItems(string pItems) {
			if (_playerConfig != null) {
				_playerConfig.ReceiveEquippedItems (pItems);
			}
		}

	}

}
