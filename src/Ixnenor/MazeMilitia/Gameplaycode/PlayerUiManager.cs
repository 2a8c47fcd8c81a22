/*
 * Routes gameplay events for the local player to its UI pieces: player indicator, damage display,
 * kill rewards, reload indicator and clip counter. The weapon type from the last OnWeaponChanged
 * decides whether the reload and clip indicators take part. Only types listed in
 * allowedWeaponTypes do. A non-local player's copy destroys itself through AmNotLocalPlayer, and
 * the local one is wired up through AmLocalPlayer.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using System.Collections.Generic;

	public class PlayerUiManager : MonobehaviorBase
	{
		public PlayerIndicatorCanvas playerIndicator;
		public DamageHUD damageHud;
		public KillRewardShower killRewardShower;
		public CrosshairController crosshairController;
		public ReloadingIndicatorUI reloadIndicatorUi;
		public GunClipIndicator gunClipIndicator;

		public List<WeaponType> allowedWeaponTypes = new List<WeaponType>
		{
			WeaponType.Range,
		};

	    /// <summary>
	    /// Holds the enum's default value until OnWeaponChanged first runs.
	    /// </summary>
	    private WeaponType weaponType;
		
		public void OnLocalPlayerDied()
		{
			reloadIndicatorUi.OnLocalPlayerDied();
		}

		public void OnCameraModeChanged()
		{
			playerIndicator.OnCameraModeChanged(GameManager.Instance.CameraMode);
		}
		
		public void YouKilledEnemy(bool isHeadShot)
		{
			killRewardShower.ShowKillReward(isHeadShot);
		}
		
		public void PlayerPakdayo(PlayerManager targetPlayer)
		{
			playerIndicator.HavePlayerBatav(targetPlayer);
			EnableGunClipIndicator(true);
		}

		public void PlayerBhagiGayo(PlayerManager targetPlayer)
		{
			playerIndicator.HaveSantaiJa(targetPlayer);
			EnableGunClipIndicator(false);
		}

		public void AmNotLocalPlayer()
		{
			Destroy(gameObject);
		}

		public void AmLocalPlayer(PlayerManager player)
		{
			Initialize(player);
		}

		public void Initialize(PlayerManager player)
		{
			playerIndicator.Initialize(player);
			reloadIndicatorUi.Initialize(this);
			gunClipIndicator.Initialize(this);
		}

		public void DamageTaken(DamageParameters parameters)
		{
			damageHud.DamageTaken(parameters);
		}

		public void StartReloading(float reloadTime)
		{
			if (allowedWeaponTypes.Contains(weaponType))
			{
				reloadIndicatorUi.StartReloading(reloadTime);
			}
			// The clip indicator is told of every reload and then hidden, whatever the weapon
			// type.
			gunClipIndicator.ReloadEvent();
			EnableGunClipIndicator(false);
		}
		
		public void ReloadCompleted()
		{
		}

		public void OnWeaponChanged(int clipsize, int currentAmmo, WeaponType type)
		{
			weaponType = type;
			if (allowedWeaponTypes.Contains(weaponType))
			{
				gunClipIndicator.OnWeaponChanged(clipsize, currentAmmo);
			}
			else
			{
				EnableGunClipIndicator(false);
			}
		}
		
		public void FireEvent()
		{
			// Firing shows the clip indicator again before it records the shot.
			EnableGunClipIndicator();
			gunClipIndicator.FireEvent();
		}
		
		private void EnableGunClipIndicator(bool enableClip = true)
		{
		    gunClipIndicator.EnableGunClip(weaponType, enableClip);
		}
	}
}
