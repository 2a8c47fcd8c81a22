/*
 * Links a game-event sync participant to a second participant on the same object, so that event
 * counts go out through that participant and counts received from it reach the local participant.
 * The constructor points every participant found on the component at this mediator. It keeps any
 * participant other than the given one as the networked peer. With no peer, sends are dropped.
 */
using System.Collections.Generic;
namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class GamePlayEventSyncMediator {

		private IGamePlayEventSyncParticipant _gamePlayEventSync, __gamePlayEventSyncNetworked;

		private GamePlayEventSyncMediator (IGamePlayEventSyncParticipant gamePlayEventSync)
		{
			_gamePlayEventSync = gamePlayEventSync;

			// The cast throws InvalidCastException if the participant is not a GamePlayEventSync
			// component.
			IList<IGamePlayEventSyncParticipant> gameEventParticipants = InterfaceHelper.GetInterfaceComponents<IGamePlayEventSyncParticipant> ((GamePlayEventSync)gamePlayEventSync);
			for (int i = 0; i < gameEventParticipants.Count; i++) {
				gameEventParticipants [i].Mediator = this;
				// If more than one participant differs from the given one, the last in the list
				// wins.
				if ((gameEventParticipants [i] as GamePlayEventSync) != gamePlayEventSync) {
					__gamePlayEventSyncNetworked = gameEventParticipants [i];
				}
			}

		}

		public bool IsLocalPlayer() {
			// True when there is no networked peer or the peer reports itself local, and the
			// participant is not AI. For example, an AI whose peer is local still yields false.
			return (__gamePlayEventSyncNetworked == null || __gamePlayEventSyncNetworked.IsLocalPlayer ()) && !_gamePlayEventSync.IsAI;
		}

		public static void CreateInstance (IGamePlayEventSyncParticipant gamePlayEventSync)
		{
			// The instance lives on only through the Mediator references set on the participants.
			GamePlayEventSyncMediator gamePlayEventSyncMediator = new GamePlayEventSyncMediator (gamePlayEventSync);
		}

		public void SendGameEventCount (string eventName, int count)
		{
			if (null != __gamePlayEventSyncNetworked) {
				__gamePlayEventSyncNetworked.SendGameEventCount (eventName, count);
			}
		}

		public void ReceiveGameEventCount (string eventName, int count)
		{
			if (null != _gamePlayEventSync) {
				_gamePlayEventSync.ReceiveGameEventCount (eventName, count);
			}
		}

	}
}
