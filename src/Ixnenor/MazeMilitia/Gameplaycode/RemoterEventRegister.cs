/*
 * Wires one player's remote-bomb weapon to game and input events, choosing between the
 * first-person remoter and the third-person remoterThirdPerson by isFPS. Start subscribes the
 * handlers only when a player is assigned, and hooks view-specific events only for the local
 * player; OnDestroy removes them again. Death, respawn and round-limit events are forwarded to the
 * active view, and placement copies the usage count across so both views agree.
 */
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class RemoterEventRegister : WeaponEventsRegister
	{
		public remoter remoter;
		public remoterThirdPerson remoterThirdPerson;
		public PlayerManager player;
		public bool isFPS;
		public RemoterEventRegister()
		{
		}
		public override void Awake()
		{
			base.Awake();
			// The common weapon limit uses remoterUsageLimit, while the first-person remoter
			// itself gets remoterApplicableUsageLimit in Start and on each respawn.
			this.weaponCommonProperties.usageLimit = torrelio.ui.mazemilitia.MainMenuManager.Instance.remoterUsageLimit;
		}
		public void HaveMaroVaroAvyo(bool avyo)
		{
			if (this.player)
			{
				// A true argument switches auto-shoot off and false switches it on; nothing
				// happens without a player.
				this.player.SwitchOnAutoShoot(avyo ? false : true);
			}
		}
		private void Start()
		{
			if (this.player != null)
			{
				this.player.playerDied += this.OnPlayerDied;
				this.player.playerRespawned += this.OnPlayerRespawned;
				if (GameManager.Instance)
				{
					GameManager.Instance.roundLimitReached += this.OnRoundLimitReached;
				}
				// Remote players stop here, so only the local player's views report placement and
				// usage or react to the fire input.
				if (this.player.playerId.IsLocalPlayer())
				{
					if (this.isFPS)
					{
						if (this.remoter)
						{
							if (this.remoterThirdPerson != null)
							{
								// Each view's bomb-sync event feeds the other view's listener:
								// first-person syncs into third-person here, and the reverse in
								// the branch below.
								this.remoter.syncRemoteBombs += this.remoterThirdPerson.OnSyncRemoteBombsListener;
							}
							this.remoter.remoterPlaced += this.OnRemoterPlaced;
							this.remoter.usableCountUsed += this.OnUsableCountUsed;
							this.remoter.usageLimit = torrelio.ui.mazemilitia.MainMenuManager.Instance.remoterApplicableUsageLimit;
						}
						this.player.inputTrigger.remoterFire += this.RemoterFodoBhai;
					}
					else if (this.remoterThirdPerson != null)
					{
						if (this.remoter != null)
						{
							this.remoterThirdPerson.syncRemoteBombs += this.remoter.OnSyncRemoteBombsListener;
						}
						this.remoterThirdPerson.remoterPlaced += this.OnRemoterPlaced;
						this.remoterThirdPerson.usableCountUsed += this.OnUsableCountUsed;
						this.remoterThirdPerson.usageLimit = torrelio.ui.mazemilitia.MainMenuManager.Instance.remoterUsageLimit;
					}
				}
			}
		}
		private void OnDestroy()
		{
			// Removes the handlers added in Start, so the player, GameManager and views stop
			// calling this component once it is destroyed.
			if (this.player != null)
			{
				this.player.playerDied -= this.OnPlayerDied;
				this.player.playerRespawned -= this.OnPlayerRespawned;
				if (GameManager.Instance)
				{
					GameManager.Instance.roundLimitReached -= this.OnRoundLimitReached;
				}
				if (this.player.playerId.IsLocalPlayer())
				{
					if (this.isFPS)
					{
						if (this.remoter)
						{
							if (this.remoterThirdPerson)
							{
								this.remoter.syncRemoteBombs -= this.remoterThirdPerson.OnSyncRemoteBombsListener;
							}
							this.remoter.remoterPlaced -= this.OnRemoterPlaced;
							this.remoter.usableCountUsed -= this.OnUsableCountUsed;
						}
						this.player.inputTrigger.remoterFire -= this.RemoterFodoBhai;
					}
					else if (this.remoter && this.remoterThirdPerson)
					{
						this.remoterThirdPerson.syncRemoteBombs -= this.remoter.OnSyncRemoteBombsListener;
						this.remoterThirdPerson.remoterPlaced -= this.OnRemoterPlaced;
						this.remoterThirdPerson.usableCountUsed -= this.OnUsableCountUsed;
					}
				}
			}
		}
		public void OnRemoterPlaced()
		{
			torrelio.ui.mazemilitia.MainMenuManager.Instance.OnNonLauncherWeaponFired(base.gameObject.name);
			torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.gunStatus.GunStatusClicked();
			torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.remoterFireButton.gameObject.SetActive(true);
			// The view in use supplies the count: in first-person mode a remoter usageCount of 2
			// is copied to remoterThirdPerson, otherwise the copy runs the other way.
			if (this.remoter && this.remoterThirdPerson)
			{
				if (this.isFPS)
				{
					this.remoterThirdPerson.usageCount = this.remoter.usageCount;
				}
				else
				{
					this.remoter.usageCount = this.remoterThirdPerson.usageCount;
				}
			}
		}
		private void RemoterFodoBhai()
		{
			if (this.isFPS && this.remoter)
			{
				this.remoter.fire();
			}
		}
		public void RemoterFutyo()
		{
			// Only the local player's UI is changed: the fire button and the remoter display are
			// hidden.
			if (this.player && this.player.playerId.IsLocalPlayer())
			{
				torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.remoterFireButton.gameObject.SetActive(false);
				torrelio.ui.mazemilitia.MainMenuManager.Instance.HideRemoter();
			}
		}
		private void OnUsableCountUsed()
		{
			if (torrelio.ui.mazemilitia.MainMenuManager.Instance != null)
			{
			}
		}
		private void OnPlayerRespawned()
		{
			// Respawn resets the active view and, in first-person mode, also reapplies the usage
			// limit from the menu manager.
			if (this.isFPS && this.remoter)
			{
				this.remoter.OnPlayerRespawned();
				this.remoter.usageLimit = torrelio.ui.mazemilitia.MainMenuManager.Instance.remoterApplicableUsageLimit;
			}
			else if (this.remoterThirdPerson)
			{
				this.remoterThirdPerson.OnPlayerRespawned();
			}
		}
		private void OnRoundLimitReached()
		{
			// Only one view gets the round-limit notice; the third-person one is used when not in
			// first-person mode or when no remoter is set.
			if (this.isFPS && this.remoter)
			{
				this.remoter.OnRoundLimitCompleted();
			}
			else if (this.remoterThirdPerson)
			{
				this.remoterThirdPerson.OnRoundLimitCompleted();
			}
		}
		private void OnPlayerDied()
		{
			if (this.isFPS && this.remoter)
			{
				this.remoter.OnPlayerRespawned();
			}
			else if (this.remoterThirdPerson)
			{
				this.remoterThirdPerson.OnPlayerRespawned();
			}
		}
	}
}
