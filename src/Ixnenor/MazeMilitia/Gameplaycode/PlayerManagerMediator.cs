using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	/// <summary>
	/// Pairs the local PlayerManager with the networked component on the same object: movement
	/// actions, availability, respawn, restart and the kill, death and headshot counts go to the
	/// networked one; what it receives comes back to the local one.
	/// </summary>
	public class PlayerManagerMediator {

		private IPlayerManagerParticipant _playerManager, _playerManagerNetworked;

		private PlayerManagerMediator (IPlayerManagerParticipant playerManager)
		{
			_playerManager = playerManager;

			// The last participant that isn't the local PlayerManager becomes the networked side.
			IList<IPlayerManagerParticipant> playerManagerParticipants = InterfaceHelper.GetInterfaceComponents<IPlayerManagerParticipant> ((PlayerManager)playerManager);
			for (int i = 0; i < playerManagerParticipants.Count; i++) {
				playerManagerParticipants [i].Mediator = this;
				if ((playerManagerParticipants [i] as PlayerManager) != playerManager) {
					_playerManagerNetworked = playerManagerParticipants [i];
				}
			}
		}

		/// <summary>
		/// Kept alive only through the Mediator references set on each participant.
		/// </summary>
		public static void CreateInstance (IPlayerManagerParticipant playerManager)
		{
			PlayerManagerMediator playerManagerMediator = new PlayerManagerMediator (playerManager);
		}

		public bool IsLocalPlayer() {
			// Local when there is no networked side or it says local, and never for AI.
			return (_playerManagerNetworked == null || _playerManagerNetworked.IsLocalPlayer ()) && !_playerManager.IsAI;
		}

		/// <summary>
		/// Only a networked side can be the match's host; offline this is false.
		/// </summary>
		public bool IsServer() {
			return _playerManagerNetworked != null && _playerManagerNetworked.IsServer ();
		}

		#region senders

		public void Climbing (bool start)
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.Climbing (start);
			}
		}

		public void Crouching (bool start)
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.Crouching (start);
			}
		}

		public void Jump ()
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.Jump ();
			}
		}

		public void SendAvailabilityMessage ()
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.SendAvailabilityMessage ();
			}
		}

		public void RespawnPlayer ()
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.RespawnPlayer ();
			}
		}

		/// <summary>
		/// The round restart goes through the networked side to every player's game; offline the
		/// local game is restarted at once.
		/// </summary>
		public void RestartGame ()
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.RestartGame ();
			} else {
				RestartGameReceived ();
			}
		}

		public void SendKillCount (int killCount)
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.SendKillCount (killCount);
			}
		}

		public void SendDeathCount (int deathCount)
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.SendDeathCount (deathCount);
			}
		}

		public void SendHeadShotCount (int headshotCount)
		{
			if (_playerManagerNetworked != null) {
				_playerManagerNetworked.SendHeadShotCount (headshotCount);
			}
		}

		#endregion

		#region receivers

		public void ClimbingReceived (bool start)
		{
			if (_playerManager != null) {
				_playerManager.ClimbingReceived (start);
			}
		}

		public void CrouchingReceived (bool start)
		{
			if (_playerManager != null) {
				_playerManager.CrouchingReceived (start);
			}
		}

		public void JumpReceived ()
		{
			if (_playerManager != null) {
				_playerManager.JumpReceived ();
			}
		}

		public void ReceivedAvailabilityMessage ()
		{
			if (_playerManager != null) {
				_playerManager.ReceivedAvailabilityMessage ();
			}
		}

		public void RespawnPlayerReceived ()
		{
			if (_playerManager != null) {
				_playerManager.RespawnPlayerReceived ();
			}
		}

		/// <summary>
		/// A player won and asked for the next round: this game restarts it. PlayerManager has no
		/// receiver of its own for this.
		/// </summary>
		public void RestartGameReceived ()
		{
			if (GameManager.Instance != null) {
				GameManager.Instance.RestartRoundAgain ();
			}
		}

		public void ReceiveKillCount (int killCount)
		{
			if (_playerManager != null) {
				_playerManager.ReceiveKillCount (killCount);
			}
		}

		public void ReceiveDeathCount (int deathCount)
		{
			if (_playerManager != null) {
				_playerManager.ReceiveDeathCount (deathCount);
			}
		}

		public void ReceiveHeadShotCount (int headshotCount)
		{
			if (_playerManager != null) {
				_playerManager.ReceiveHeadShotCount (headshotCount);
			}
		}

		#endregion
	}
}
