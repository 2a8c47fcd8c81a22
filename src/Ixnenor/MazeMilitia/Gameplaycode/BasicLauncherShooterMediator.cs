/*
 * Connects a basic launcher shooter to a second participant component on the same object, so that
 * shot data goes out through that participant and incoming shot data comes back to the shooter.
 * The constructor looks up every participant component on the shooter and points each one at this
 * mediator. It keeps any participant other than the shooter as the networked peer. Send methods
 * forward to that peer and do nothing when there is no peer. Listener and receive methods forward
 * to the shooter itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class BasicLauncherShooterMediator {

		/// <summary>
		/// _basicLauncherShooter is the shooter passed to CreateInstance.
		/// _basicLauncherShooterNetworked is the other participant that the Send calls go to, and
		/// it stays null when the shooter has no such component.
		/// </summary>
		private IBasicLauncherShooterParticipant _basicLauncherShooter, _basicLauncherShooterNetworked;

		private BasicLauncherShooterMediator (IBasicLauncherShooterParticipant basicLauncherShooter)
		{
			_basicLauncherShooter = basicLauncherShooter;

			// The cast throws InvalidCastException if the participant is not a
			// BasicLauncherShooter component. Participants are then gathered from that component.
			IList<IBasicLauncherShooterParticipant> basicLauncherParticipants = InterfaceHelper.GetInterfaceComponents<IBasicLauncherShooterParticipant> ((BasicLauncherShooter)basicLauncherShooter);
			for (int i = 0; i < basicLauncherParticipants.Count; i++) {
				basicLauncherParticipants [i].Mediator = this;
				// `as` yields null for a participant of another type, so every participant that is
				// not the given shooter passes this test. If several pass, the last one in the
				// list becomes the networked peer.
				if ((basicLauncherParticipants [i] as BasicLauncherShooter) != basicLauncherShooter) {
					_basicLauncherShooterNetworked = basicLauncherParticipants [i];
				}
			}
		}

		/// <summary>
		/// The new mediator is not stored here. It stays reachable only through the Mediator
		/// property that each participant received in the constructor.
		/// </summary>
		public static void CreateInstance (IBasicLauncherShooterParticipant basicLauncherShooter)
		{
			BasicLauncherShooterMediator basicLauncher = new BasicLauncherShooterMediator (basicLauncherShooter);
		}

		public bool IsLocalPlayer() {
			return (null == _basicLauncherShooter || _basicLauncherShooter.IsLocalPlayer ()) && !_basicLauncherShooter.IsAI;
		}

		/// <summary>
		/// Outbound path: the shooter calls this and the data goes to the networked peer. Without a
		/// peer the call is dropped.
		/// </summary>
		public void SendBulletDirectionAndPosition (Vector3 bulletOuterPosition, Quaternion bulletDirection)
		{
			if (_basicLauncherShooterNetworked != null) {
				_basicLauncherShooterNetworked.SendBulletDirectionAndPosition (bulletOuterPosition, bulletDirection);
			}
		}

		/// <summary>
		/// Inbound path, reached from the networked peer: hands the synced position and rotation
		/// back to the shooter.
		/// </summary>
		public void OnSyncBulletDirectionAndPositionListener (Vector3 bulletOuterPosition, Quaternion bulletDirection)
		{
			if (_basicLauncherShooter != null) {
				_basicLauncherShooter.OnSyncBulletDirectionAndPositionListener (bulletOuterPosition, bulletDirection);
			}
		}

		/// <summary>
		/// Outbound counterpart of OnSendFireInfoListener, again dropped when there is no peer.
		/// </summary>
		public void SendFireInfo (int targetId, byte accessoryNo)
		{
			if (_basicLauncherShooterNetworked != null) {
				_basicLauncherShooterNetworked.SendFireInfo (targetId, accessoryNo);
			}
		}

		public void OnSendFireInfoListener (int targetId, byte accessoryNo)
		{
			if (_basicLauncherShooter != null) {
				_basicLauncherShooter.OnSendFireInfoListener (targetId, accessoryNo);
			}
		}

		public void SendBulletHit (int tId, byte hitCount)
		{
			if (_basicLauncherShooterNetworked != null) {
				_basicLauncherShooterNetworked.SendBulletHit (tId, hitCount);
			}
		}

		public void OnReceiveBulletHit (int tId, byte hitCount)
		{
			if (_basicLauncherShooter != null) {
				_basicLauncherShooter.OnReceiveBulletHit (tId, hitCount);
			}
		}
	}
}
