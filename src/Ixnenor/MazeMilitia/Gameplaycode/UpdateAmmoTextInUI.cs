/*
 * Command that writes the local player's current weapon ammo as "current/total" into the gun
 * status text; it does nothing when no GameManager instance exists.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class UpdateAmmoTextInUI : ICommand
    {
        #region Public Methods

        public void Execute()
        {
            if (GameManager.Instance)
            {
                WeaponCommonProperties weapon = GameManager.Instance.LocalPlayer.weaponManager.currentWeapon;

                torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.gunStatus.
                        SetCurrentGunAmmoText(weapon.CurrentAmmo + "/" + weapon.TotalAmmo);
            }
        }

        #endregion Public Methods
    }
}
