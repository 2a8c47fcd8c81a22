/*
 * Links a player animation controller to a second participant on the same object. Local animation
 * changes are sent through that participant, and values received from the network reach the local
 * controller. The constructor points every participant on the controller at this mediator and
 * keeps any participant other than the controller as the networked peer. The ClientMethod calls go
 * out to that peer and are dropped without one. ChangeAnimation and
 * SetReceivedAnimationParameterValues go to the local controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class PlayerAnimationControllerMediator {

		private IPlayerAnimationControllerParticipant playerAnimationController, playerAnimationControllerNetworked;

		private PlayerAnimationControllerMediator(IPlayerAnimationControllerParticipant playerAnimationController) {
			this.playerAnimationController = playerAnimationController;

			// The cast throws InvalidCastException if the participant is not a
			// PlayerAnimationController component.
			IList<IPlayerAnimationControllerParticipant> playerAnimParticipants = InterfaceHelper.GetInterfaceComponents<IPlayerAnimationControllerParticipant> ((PlayerAnimationController)playerAnimationController);
			for (int i = 0; i < playerAnimParticipants.Count; i++) {
				playerAnimParticipants [i].Mediator = this;
				// The last participant in the list that is not the controller becomes the peer.
				if ((playerAnimParticipants [i] as PlayerAnimationController) != playerAnimationController) {
					playerAnimationControllerNetworked = playerAnimParticipants [i];
				}
			}
		}

		public static void CreateInstance (IPlayerAnimationControllerParticipant playerAnimationController)
		{
			PlayerAnimationControllerMediator playerController = new PlayerAnimationControllerMediator (playerAnimationController);
		}

		public bool IsLocalPlayer() {
			// True when there is no peer or the peer reports itself local, and the controller is
			// not AI.
			return (playerAnimationControllerNetworked == null || playerAnimationControllerNetworked.IsLocalPlayer ()) && !playerAnimationController.IsAI;
		}

		/// <summary>
		/// Applies a trigger on the local controller. Use ChangeAnimationClientMethod to send it to
		/// the peer.
		/// </summary>
		public void ChangeAnimation(string trigger) {
			if (playerAnimationController != null) {
				playerAnimationController.ChangeAnimation (trigger);
			}
		}

        public void SetReceivedAnimationParameterValues(float horizontal, float vertical)
        {
            if(playerAnimationController != null)
            {
                playerAnimationController.SetReceivedAnimationParameterValues(horizontal, vertical);
            }
        }

        /// <summary>
        /// Sends the horizontal and vertical parameters to the peer. The receiving side applies
        /// them through SetReceivedAnimationParameterValues.
        /// </summary>
        public void SendAnimationParametersClientMethod(float horizontal, float vertical)
        {
            if (playerAnimationControllerNetworked != null)
            {
                playerAnimationControllerNetworked.SendAnimationParametersClientMethod(horizontal, vertical);
            }
        }

		public void ChangeAnimationClientMethod(string trigger) {
			if (playerAnimationControllerNetworked != null) {
				playerAnimationControllerNetworked.ChangeAnimationClientMethod (trigger);
			}
		}
	}

}
