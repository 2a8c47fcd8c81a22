/*
 * Links a player health participant to a second participant on the same object, so that health,
 * kevlar health and last-shooter values go out through that participant and received values are
 * applied to the local health. The constructor points every participant found at this mediator and
 * keeps any participant other than the given one as the networked peer. Send methods do nothing
 * without a peer. SetHealth, SetKevlarHealth and SetLastAmmoShooter forward to the local health.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class PlayerHealthMediator {

		/// <summary>
		/// Both fields are public. playerHealthNetworked stays null when the object has no other
		/// participant.
		/// </summary>
		public IPlayerHealthParticipant  playerHealth, playerHealthNetworked;

		private PlayerHealthMediator (IPlayerHealthParticipant playerHealth)
		{
			this.playerHealth = playerHealth;
		
			IList<IPlayerHealthParticipant> playerHealthParticipants = InterfaceHelper.GetInterfaceComponents<IPlayerHealthParticipant> ((PlayerHealth)playerHealth);
			for (int i = 0; i < playerHealthParticipants.Count; i++) {
				playerHealthParticipants [i].Mediator = this;
				// When several participants differ from playerHealth, the last one in the list is
				// kept.
				if ((playerHealthParticipants [i] as PlayerHealth) != playerHealth) {
					playerHealthNetworked = playerHealthParticipants [i];
				}
			}
		}

		public static void CreateInstance (IPlayerHealthParticipant playerHealth)
		{
			PlayerHealthMediator healthMediator = new PlayerHealthMediator (playerHealth);
		}

		/// <summary>
		/// Runs the given action at once, on the caller's thread. It does not go through the
		/// networked peer, and a null action throws NullReferenceException.
		/// </summary>
		public void SendPlayerHealthData(Action action) {
			action ();
		}

		public void SendPlayerHealthData (float health) {
			if (playerHealthNetworked != null) {
				playerHealthNetworked.SendPlayerHealthData (health);
			}
		}

		public void SendPlayerKevlarHealthData (float health) {
			if (playerHealthNetworked != null) {
				playerHealthNetworked.SendPlayerKevlarHealthData (health);
			}
		}

		public void SetHealth(float health) {
			if (playerHealth != null) {
				playerHealth.SetHealth (health);
			}
		}

		public void SetKevlarHealth(float health) {
			if (playerHealth != null) {
				playerHealth.SetKevlarHealth (health);
			}
		}

		public bool IsLocalPlayer () {
			// True when there is no peer or the peer reports itself local, and the health
			// participant is not AI.
			return (playerHealthNetworked == null || playerHealthNetworked.IsLocalPlayer ()) && !playerHealth.IsAI;
		}

		public void SendLastShooterName(int lastShooterId) {
			if (playerHealthNetworked != null) {
				playerHealthNetworked.SendLastShooterName (lastShooterId);
			}
		}

		public void SetLastAmmoShooter (int lastShooterId) {
			if (playerHealth != null) {
				playerHealth.SetLastAmmoShooter (lastShooterId);
			}
		}
	}
}
