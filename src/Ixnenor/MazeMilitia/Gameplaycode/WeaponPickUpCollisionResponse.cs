/*
 * Handles a player touching or leaving a dropped weapon. On contact, if the toucher is alive, is
 * the local player and GameManager allows switching to that weapon, it shows a pickup prompt
 * naming the weapon and its previous owner. With a pro pack, the prompt carries a callback that
 * performs the pickup and updates the gun status and ammo UI. Leaving the collider closes the
 * prompt when the departing player is local, and _owner records the player whose prompt is open.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class WeaponPickUpCollisionResponse : IPlayerCollisionResponse
    {
        private IPlayerObjectProvider _playerObjectProvider = new PlayerObjectProviderFromGameManager();

        private PlayerManager _owner;

        public void CollisionOccured(Transform owner, Transform gun)
        {
            PlayerManager self = _playerObjectProvider.GetPlayer(owner.name);
            WeaponForPickUp gunForPickUp = gun.GetComponent<WeaponForPickUp>();
            PlayerManager gunOwner = null;

            if (gunForPickUp != null)
            {
                // The explicit bool cast uses Unity's object test, so a destroyed owner counts as
                // absent and the prompt shows an empty name.
                if ((bool)gunForPickUp.owner)
                {
                    gunOwner = _playerObjectProvider.GetPlayer(gunForPickUp.owner.name);
                }

                if (self != null && self.IsAlive() && self.playerId.IsLocalPlayer() && GameManager.Instance &&
                    GameManager.Instance.IsWeaponSwitchable(gun.name))
                {
                    _owner = self;

                    if (self.propackEffector.IsProPackAvailable())
                    {
                        torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.WeaponPickupCollision(true,
                            gunOwner ? gunOwner.playerId.PlayerName : string.Empty, gun.name,
                            delegate
                            {
                                // Runs when the prompt's action is taken: it clears the pending
                                // owner, equips the gun, refreshes the gun option and ammo text,
                                // then reports the pickup id to GunPickupManager.
                                _owner = null;
                                self.weaponManager.PickUpGun(gunForPickUp);
                                if (torrelio.ui.mazemilitia.MainMenuManager.Instance)
                                {
                                    torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.gunStatus.ChangeGunOption(gun.name,
                                        torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gun.name).weaponCategory);
                                }
                                self.weaponManager.weaponselector.SetAmmoTextInGamePlayUi();
                                GunPickupManager.Instance.GunPickedUp(gunForPickUp.pickupId);
                            }, false);
                    }
                    else
                    {
                        // Without a pro pack the prompt is shown with no pickup callback, so this
                        // path never calls PickUpGun.
                        torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.WeaponPickupCollision(true,
                            gunOwner ? gunOwner.playerId.PlayerName : string.Empty, gun.name, null, true);
                    }
                }
            }
        }

        private void CloseGunPickupUi()
        {
            if (_owner != null && _owner.playerId.IsLocalPlayer())
            {
                torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.WeaponPickupCollision(false, null, null, null, false);

                _owner = null;
            }
        }

        public void CollisionExited(Transform owner, Transform collisionPartner)
        {
            // Overwrites _owner with the leaving player so that CloseGunPickupUi acts only when
            // that player is local.
            _owner = _playerObjectProvider.GetPlayer(owner.name);
            CloseGunPickupUi();
        }

        public void OnWeaponPickedUpOf(int uniqueId, string pickupId)
        {
            GunPickupManager.Instance.GunPickedUp(pickupId);
        }
    }
}
