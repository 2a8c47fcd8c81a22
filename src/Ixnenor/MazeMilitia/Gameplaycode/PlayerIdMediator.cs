/*
 * Links a player id participant to a second participant on the same object. Name, id, colour,
 * avatar name and Facebook id are sent through that participant, and received values are handed to
 * the local participant. The constructor points every participant found at this mediator and keeps
 * any participant other than the given one as the networked peer. Send methods do nothing without
 * a peer. Id reads the peer's Id when there is a peer and falls back to the locally stored value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class PlayerIdMediator {

		private IPlayerIdParticipant _playerId, _playerIdNetworked;

		private int _id;

		public PlayerIdMediator(IPlayerIdParticipant playerId) {
			this._playerId = playerId;

			// The cast throws InvalidCastException if the participant is not a PlayerId component.
			IList<IPlayerIdParticipant> playerIdParticipants = InterfaceHelper.GetInterfaceComponents<IPlayerIdParticipant> ((PlayerId)playerId);
			for (int i = 0; i < playerIdParticipants.Count; i++) {
				playerIdParticipants [i].Mediator = this;
				if ((playerIdParticipants [i] as PlayerId) != playerId) {
					// With several other participants, the last one in the list becomes the peer.
					_playerIdNetworked = playerIdParticipants [i];
				}
			}
		}

		/// <summary>
		/// The setter always stores into _id, but the getter returns that stored value only when
		/// there is no peer. Once a peer exists, setting Id has no effect on what is read.
		/// </summary>
		public int Id {
			set { _id = value; }
			get {
				if (_playerIdNetworked != null) {
					return _playerIdNetworked.Id;
				}
				return _id;
			}
		}

		public static void CreateInstance (IPlayerIdParticipant playerId)
		{
			PlayerIdMediator playerController = new PlayerIdMediator (playerId);
		}

		public bool IsLocalPlayer() {
			// True when there is no peer or the peer reports itself local, and the participant is
			// not AI.
			return (_playerIdNetworked == null || _playerIdNetworked.IsLocalPlayer()) && !_playerId.IsAI;
		}

		public void SendPlayerNameClientMethod(string playerName) {
			if (_playerIdNetworked != null) {
				_playerIdNetworked.SendPlayerNameClientMethod (playerName);
			}
		}

		public void SendPlayerIdClientMethod(int playerId) {
			if (_playerIdNetworked != null) {
				_playerIdNetworked.SendPlayerIdClientMethod (playerId);
			}
		}

		public void SendPlayerColorClientMethod(Color playerColor) {
			if (_playerIdNetworked != null) {
				_playerIdNetworked.SendPlayerColorClientMethod (playerColor);
			}
		}

		public void SendPlayerAvatarNameClientMethod(string playerAvatarName) {
			if (_playerIdNetworked != null) {
				_playerIdNetworked.SendPlayerAvatarNameClientMethod (playerAvatarName);
			}
		}

		public void SendPlayerFbId(string fbId) {
			if (_playerIdNetworked != null) {
				_playerIdNetworked.SendPlayerFbId (fbId);
			}
		}

		/// <summary>
		/// The SetReceived methods form the inbound path. Each one checks for a local participant
		/// and hands the value to it.
		/// </summary>
		public void SetReceivedPlayerFbId(string fbId) {
			if (_playerId != null) {
				_playerId.SetReceivedPlayerFbId (fbId);
			}
		}

		public void SetReceivedPlayerName(string playerName) {
			if (_playerId != null) {
				_playerId.SetReceivedPlayerName (playerName);
			}
		}

		public void SetReceivedPlayerId(int playerId) {
			_playerId.SetReceivedPlayerId (playerId);
		}

		public void SetReceivedPlayerColor(Color playerColor) {
			if (_playerId != null) {
				_playerId.SetReceivedPlayerColor (playerColor);
			}
		}

		public void SetReceivedPlayerAvatarName(string playerAvatarName) {
			if (_playerId != null) {
				_playerId.SetReceivedPlayerAvatarName(playerAvatarName);
			}
		}

	}
}
