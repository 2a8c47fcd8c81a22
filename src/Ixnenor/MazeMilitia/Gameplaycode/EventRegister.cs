/*
 * Subscribes a player's components to one another's death, respawn, view-change and round events,
 * and to the dead-entry panels of the in-game menus, and later removes the same subscriptions.
 * RegisterEvent picks a LocalPlayerEventRegister or a ClientPlayerEventRegister on its first call
 * and lets it add its own handlers. It then adds the handlers shared by both kinds of player.
 * GameManager handlers are added later by a coroutine, once a GameManager instance exists.
 * UnRegisterEvent removes both sets, and only does anything after RegisterEvent has run at least
 * once.
 */
using torrelio.ui.mazemilitia;
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public class EventRegister : MonoBehaviour {

		// Player Model Scripts
		public Transform myTransform;
		public PlayerManager playerManager;
		public TransformSync transformSync;
		
		/// <summary>
		/// Chosen on the first RegisterEvent call and kept afterwards, so a later call with a
		/// different isLocalPlayer value still uses the first choice.
		/// </summary>
		private IEventRegister eventRegisterBehaviour;

		/// <summary>
		/// Each call adds every handler again, and C# multicast delegates then invoke a handler
		/// once per time it was added. Calls must therefore be paired with UnRegisterEvent.
		/// </summary>
		public void RegisterEvent(bool isLocalPlayer) {
	
			if (isLocalPlayer) {
			
				if (eventRegisterBehaviour == null) {
					eventRegisterBehaviour = new LocalPlayerEventRegister();
				}
			} else {
				if (eventRegisterBehaviour == null) {
					eventRegisterBehaviour = new ClientPlayerEventRegister();
				}
			}
			eventRegisterBehaviour.RegisterEvent (this);
			CommonRegistration ();
		}

		public void UnRegisterEvent() {
			// The behaviour is null until RegisterEvent runs, so unregistering an object that was
			// never registered does nothing.
			if (null != eventRegisterBehaviour) {

				eventRegisterBehaviour.UnRegisterEvent (this);
				CommonDeregistration ();
			}
		}

		/// <summary>
		/// The players' dead-entry panels are subscribed only if a MainMenuManager exists at this
		/// moment. Registration happens before the GameManager subscriptions, which wait in a
		/// coroutine.
		/// </summary>
		void CommonRegistration() {
		
			// PlayerManager Events
			playerManager.playerDied += playerManager.animationController.OnPlayerDied;
			playerManager.playerDied += playerManager.weaponManager.OnPlayerDied;
			playerManager.playerDied += playerManager.playerId.OnPlayerDied;
			playerManager.playerDied += playerManager.playerHealth.OnPlayerDied;
			playerManager.playerDied += playerManager.fpsController.OnPlayerDied;
			playerManager.playerDied += playerManager.playerBoneColliderManager.OnPlayerDied;

			playerManager.playerRespawned += playerManager.playerBoneColliderManager.OnPlayerRespawned;
			
			if (MainMenuManager.Instance) {
				playerManager.onePlayerDied += MainMenuManager.Instance.inGamePlayui.deadInformationPanel.AddDeadEntry;
				playerManager.onePlayerDied += MainMenuManager.Instance.inGameRespawn.deadInformationPanelRespawn.AddDeadEntry;
			}

			playerManager.playerViewManager.playerViewChanged += playerManager.weaponManager.OnPlayerViewChanged;
			playerManager.playerRespawned += playerManager.fpsController.OnPlayerRespawn;

			playerManager.playerRespawned += playerManager.animationController.OnPlayerSpawned;
			playerManager.playerRespawned += playerManager.playerHealth.OnPlayerSpawned;
			playerManager.playerRespawned += playerManager.playerId.OnPlayerSpawned;
			playerManager.playerRespawned += playerManager.weaponManager.OnPlayerSpawned;
			playerManager.playerId.fbIdSet += FBProfilePicture.GetProfilePicture;

			// The coroutine is tied to this GameObject, so it stops if the object is destroyed
			// while still waiting for GameManager.
			Timing.RunCoroutine(RegisterGameManagerEvents().CancelWithDestroy(gameObject));
		}

		/// <summary>
		/// Polls every two frames until GameManager.Instance exists, then subscribes the
		/// round-limit and freeze-time handlers.
		/// </summary>
		IEnumerator<float> RegisterGameManagerEvents() {
			while (GameManager.Instance == null) {
				yield return 0;
				yield return 0;
			}
			if (GameManager.Instance) {
				GameManager.Instance.roundLimitReached += playerManager.OnRoundLimitReached;
				GameManager.Instance.roundLimitReached += playerManager.weaponManager.OnRoundLimitReached;
				GameManager.Instance.freezeTimeStart += playerManager.playerHighlighter.AddHighlighterToPlayer;
			}
		}

		/// <summary>
		/// Mirrors CommonRegistration handler for handler. Removing a delegate that was never added
		/// is a no-op, so deregistering before the coroutine has subscribed causes no error.
		/// </summary>
		void CommonDeregistration() {
		
			// PlayerManager Events
			playerManager.playerDied -= playerManager.animationController.OnPlayerDied;
			playerManager.playerDied -= playerManager.weaponManager.OnPlayerDied;
			playerManager.playerDied -= playerManager.playerId.OnPlayerDied;
			playerManager.playerDied -= playerManager.playerHealth.OnPlayerDied;
			playerManager.playerDied -= playerManager.fpsController.OnPlayerDied;
			playerManager.playerDied -= playerManager.playerBoneColliderManager.OnPlayerDied;
			playerManager.playerRespawned -= playerManager.playerBoneColliderManager.OnPlayerRespawned;
			
			if (MainMenuManager.Instance) {
				playerManager.onePlayerDied -= MainMenuManager.Instance.inGamePlayui.deadInformationPanel.AddDeadEntry;
				playerManager.onePlayerDied -= MainMenuManager.Instance.inGameRespawn.deadInformationPanelRespawn.AddDeadEntry;
			}

			playerManager.playerViewManager.playerViewChanged -= playerManager.weaponManager.OnPlayerViewChanged;
			playerManager.playerRespawned -= playerManager.fpsController.OnPlayerRespawn;

			playerManager.playerRespawned -= playerManager.animationController.OnPlayerSpawned;
			playerManager.playerRespawned -= playerManager.playerHealth.OnPlayerSpawned;
			playerManager.playerRespawned -= playerManager.playerId.OnPlayerSpawned;
			playerManager.playerRespawned -= playerManager.weaponManager.OnPlayerSpawned;
			playerManager.playerId.fbIdSet -= FBProfilePicture.GetProfilePicture;

			if (GameManager.Instance) {
				GameManager.Instance.roundLimitReached -= playerManager.OnRoundLimitReached;
				GameManager.Instance.roundLimitReached -= playerManager.weaponManager.OnRoundLimitReached;
				GameManager.Instance.freezeTimeStart -= playerManager.playerHighlighter.AddHighlighterToPlayer;
			}
		}
		
		/// <summary>
		/// Caches the transform for other scripts that read myTransform.
		/// </summary>
		void Awake() {
			myTransform = transform;
		}
	}
}
