/*
 * Two ammo-text commands: UpdateCurrentGunAmmoTextInUI does nothing, while
 * UpdateCurrentGunAmmoTextInUI2 formats the local player's current weapon ammo and pushes it to
 * the gun status text.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class UpdateCurrentGunAmmoTextInUI : ICommand
    {
        #region Public Methods

        public void Execute()
        {
        }

        #endregion Public Methods
    }

    public class UpdateCurrentGunAmmoTextInUI2 : ICommand
    {
        /// <summary>
        /// Reused across calls and cleared before each build, so refreshes do not create a new
        /// builder.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();

        #region Public Methods

        public void Execute()
        {
            if (GameManager.Instance != null && GameManager.Instance.LocalPlayer != null)
            {
                WeaponCommonProperties weapon = GameManager.Instance.LocalPlayer.weaponManager.currentWeapon;

                // No weapon means no update, leaving the last text in place.
                if (weapon)
                {
                    _stringBuilder.Remove(0, _stringBuilder.Length);

                    // A knife shows empty text; other weapons show, for example, 12/90 for
                    // CurrentAmmo 12 and TotalAmmo 90.
                    if (weapon.weaponType != WeaponType.Knife)
                    {
                        _stringBuilder.Append(weapon.CurrentAmmo);
                        _stringBuilder.Append("/");
                        _stringBuilder.Append(weapon.TotalAmmo);
                    }
                    else
                    {
                        _stringBuilder.Append(string.Empty);
                    }

                    torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.gunStatus.SetCurrentGunAmmoText(_stringBuilder.ToString());
                }
            }
        }

        #endregion Public Methods
    }
}
