/*
 * Drives the in-game weapon widget: it shows the current gun's white sprite and ammo text, and
 * forwards taps, swipes, showcase picks and in-game purchases to WeaponSetManager. Ammo text is
 * refreshed through an UpdateCurrentGunAmmoTextInUI2 command, which reads the local player's
 * weapon and calls back into SetCurrentGunAmmoText. Tap and swipe switching can be blocked with
 * SwitchWeaponAbilityChanged.
 */
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GunStatusShower : MonoBehaviour
    {
        public Transform myTransform;

        public Image currentGunImage;

        public Text currentGunAmmoText;

        bool _isWeaponInGamePurchased;

        ICommand _ammoCountUpdaterCommand = new UpdateCurrentGunAmmoTextInUI2();

        /// <summary>
        /// Gates only tap and swipe switching; ChangeGunOption does not check it.
        /// </summary>
        bool _canSwitchWeapon = true;

        #region monobehaviour callbacks

        public void EnableCurrentGunText(bool enable)
        {
            currentGunAmmoText.gameObject.SetActive(enable);
        }

        public void InGameWeaponPurchased(string weaponName, WeaponCategory category)
        {
            _isWeaponInGamePurchased = true;

            WeaponSetManager.Instance.WeaponPurchasedInGame(weaponName);
        }

        /// <summary>
        /// When gun in showcase is clicked, this function is called from
        /// inspector.
        /// </summary>
        public void ChangeGunOption(string weaponName, WeaponCategory category)
        {
            WeaponSetManager.Instance.WeaponChangeRequest(weaponName);
        }

        public void GunStatusClicked()
        {
            if (_canSwitchWeapon)
            {
                WeaponSetManager.Instance.SwitchWeaponFromWeaponSet();
            }
        }

        public void SetGunAmmoText(string currentGunAmmoCount, string backupGunAmmoCount)
        {
            SetCurrentGunAmmoText(currentGunAmmoCount);
        }

        public void SetCurrentGunAmmoText(string currentGunAmmoCount)
        {
            currentGunAmmoText.text = currentGunAmmoCount;
        }

        public void SetGunAmmoText()
        {
            // The command builds "current/total" from the local player's weapon, or an empty
            // string for a knife.
            _ammoCountUpdaterCommand.Execute();
        }

        public Sprite GetGunWhiteImage(string gunName)
        {
            DebugHelper.Log("Loading image for  : " + gunName);
            // Sprites come from the "MaskGun/" folder through SpriteManager, keyed by weapon name;
            // DeadInformationPanel uses this lookup for kill-feed icons.
            return SpriteManager.Instance.LoadSpriteAtPath("MaskGun/" + gunName);
        }

        public void SwitchWeaponAbilityChanged(bool canChange)
        {
            _canSwitchWeapon = canChange;
        }

        /// <summary>
        /// Sets the sprite, then refreshes the ammo text, so both change together on a weapon
        /// change.
        /// </summary>
        public void SetGunImages(string weaponName, string removesprite)
        {
            currentGunImage.sprite = GetGunWhiteImage(weaponName);
            SetGunAmmoText();
        }

        void Awake()
        {
            myTransform = transform;
        }

        void OnDisable()
        {
        }

        #endregion monobehaviour callbacks

        /// <summary>
        /// Callback for the swipe gesture recognizer; switches the weapon
        /// when the swipe gesture has ended.
        /// </summary>
        public void SwipeGesture(GestureRecognizer swipeRecognizer)
        {
            if (swipeRecognizer.State == GestureRecognizerState.Ended)
            {
                GunStatusClicked();
            }
        }
    }
}
