using System;
using System.Collections.Generic;
using I2.Loc;
using Ixnenor.MazeMilitia.Database;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The weapon screen: shows the selected weapon, and buys, rents, upgrades and equips weapons
    /// and buys their ammo. Weapons cost cash to buy or rent and gold to upgrade.
    /// </summary>
    public class GunSelectScripts : MonoBehaviour
    {
        private const string MedkitName = "Medkit";

        /// <summary>
        /// One upgrader per catalogue weapon, by name. MainMenuManager keeps this same dictionary,
        /// so InitWeaponData fills it in place.
        /// </summary>
        [Header("Weapon Data")]
        public Dictionary<string, GunWeaponUpgrader> gunWeaponUpgraders = new Dictionary<string, GunWeaponUpgrader>();

        /// <summary>
        /// The equipment tab in the order of the explosive count texts elsewhere: frag grenade,
        /// remote C4, and the med kit last (it has no upgrader).
        /// </summary>
        public List<string> equipmentsItemList = new List<string> { "FragGrenade", "RemoteC4", MedkitName };

        [HideInInspector] public string _gunName;

        /// <summary>
        /// The localization term of the open tab: PrimaryWeapon, SecondaryWeapon or Equipments.
        /// </summary>
        [HideInInspector] public string weaponTypeKey = "PrimaryWeapon";

        [Header("Heading")]
        public Color selectedChatagoryColor = new Color(1f, 0.75f, 0f);
        public Image primaryHeaddingButton;
        public Image secondaryHeaddingButton;
        public Image equipmentsHeaddingButton;
        public Text weaponTypeText;

        [Header("Selected Weapon")]
        public Text gunNameText;
        public Text upgradeLevelText;
        public Text ammoText;
        public Button unlockButton;
        public Text unlockPriceText;
        public Button rentButton;
        public Text rentPriceText;
        public Button upgradeButton;
        public Text upgradePriceText;
        public Button buyAmmoButton;
        public Text ammoPriceText;
        public GameObject gunUpgradePopup;

        [Header("Timers")]
        public Text rentTimer;
        public Image rentTimerCircle;
        public Text upgradeTimer;
        public Image upgradeTimerCircle;
        public Button skip10Min;
        public Button instantDelivery;

        public Action<string> gunRented;
        public Action<string> gunUnlocked;

        /// <summary>
        /// Weapon name and the level it reached; heard by the missions.
        /// </summary>
        public Action<string, int> gunUpgraded;

        /// <summary>
        /// Weapon name and the level it reached; heard by the local player's weapons in a match.
        /// </summary>
        public Action<string, int> upgradeWeapon;

        /// <summary>
        /// Makes sure every catalogue weapon has an upgrader and reloads each from the save. Runs
        /// from MainMenuManager's Awake, whether or not this screen has been active.
        /// </summary>
        public void InitWeaponData()
        {
            List<WeaponUpgradeData> weapons = WeaponUpgradeDataHolder.Instance.weaponUpgradeDataList;
            for (int i = 0; i < weapons.Count; i++)
            {
                GunWeaponUpgrader upgrader;
                if (!gunWeaponUpgraders.TryGetValue(weapons[i].name, out upgrader))
                {
                    upgrader = new GunWeaponUpgrader(weapons[i]);
                    gunWeaponUpgraders.Add(weapons[i].name, upgrader);
                }

                upgrader.LoadData();
            }
        }

        /// <summary>
        /// Opens on the weapon last selected, or on the equipped primary the first time.
        /// </summary>
        public void EnableInUi()
        {
            gameObject.SetActive(true);
            // The back button closes this screen first; the opener's own handler then runs.
            MainMenuManager.Instance.SetBackButtonPressEvent(DisableInUi);
            if (string.IsNullOrEmpty(_gunName))
            {
                _gunName = DataManager.Instance.Gamedata.equipedPrimaryGunName;
                weaponTypeKey = "PrimaryWeapon";
            }

            switch (weaponTypeKey)
            {
                case "PrimaryWeapon":
                    HeaddingButtonManager(selectedChatagoryColor, Color.white, Color.white);
                    break;
                case "SecondaryWeapon":
                    HeaddingButtonManager(Color.white, selectedChatagoryColor, Color.white);
                    break;
                default:
                    HeaddingButtonManager(Color.white, Color.white, selectedChatagoryColor);
                    break;
            }

            ShowGunDetails();
        }

        public void DisableInUi()
        {
            gunUpgradePopup.SetActive(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Colours the primary, secondary and equipment tabs and titles the screen with
        /// weaponTypeKey.
        /// </summary>
        public void HeaddingButtonManager(Color primaryColor, Color secondaryColor, Color equipmentsColor)
        {
            primaryHeaddingButton.color = primaryColor;
            secondaryHeaddingButton.color = secondaryColor;
            equipmentsHeaddingButton.color = equipmentsColor;
            weaponTypeText.text = LocalizationManager.GetTranslation(weaponTypeKey);
        }

        /// <summary>
        /// Selects a weapon. An owned primary or secondary weapon is equipped in its slot at
        /// once; one owned outright also becomes the weapon the slot returns to when a rented
        /// weapon in it runs out.
        /// </summary>
        public void GunSelectButton(string gunName)
        {
            _gunName = gunName;
            GameData gamedata = DataManager.Instance.Gamedata;
            if (gamedata.Unlockgun.Contains(gunName))
            {
                bool rented = gamedata.RentgunsList.Contains(gunName);
                switch (WeaponUpgradeDataHolder.Instance.GetCategoryOfWeapon(gunName))
                {
                    case WeaponCategory.Primary:
                        gamedata.equipedPrimaryGunName = gunName;
                        if (!rented)
                        {
                            gamedata.preEquipedPrimaryGunName = gunName;
                        }

                        DataManager.Instance.SaveGameData();
                        break;
                    case WeaponCategory.Secondary:
                        gamedata.equipedSecondaryGunName = gunName;
                        if (!rented)
                        {
                            gamedata.preEquipedSecondaryGunName = gunName;
                        }

                        DataManager.Instance.SaveGameData();
                        break;
                }
            }

            ShowGunDetails();
        }

        /// <summary>
        /// Buys the selected weapon for good, for its price in cash; a rented weapon can be
        /// bought too, which ends its rental and keeps it.
        /// </summary>
        public void OnUnlockButtonPressed()
        {
            WeaponUpgradeData weaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(_gunName);
            GameData gamedata = DataManager.Instance.Gamedata;
            bool rented = gamedata.RentgunsList.Contains(_gunName);
            if (weaponUpgradeData == null || !IsShopWeapon(weaponUpgradeData) || (gamedata.Unlockgun.Contains(_gunName) && !rented))
            {
                return;
            }

            if (gamedata.Cash < weaponUpgradeData.weaponUnlockParameters.price)
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
                return;
            }

            string gunName = _gunName;
            gamedata.Cash -= weaponUpgradeData.weaponUnlockParameters.price;
            if (rented)
            {
                // Out of the rent list first, so ending the countdown keeps the gun.
                gamedata.RentgunsList.Remove(gunName);
                TimerConnection.Instance.LockItem(gunName);
            }

            gamedata.Unlockgun.Add(gunName, true);
            DataManager.Instance.SaveGameData();
            GunSelectButton(gunName);
            if (gunUnlocked != null)
            {
                gunUnlocked(gunName);
            }
        }

        /// <summary>
        /// Rents the selected weapon for DataManager.rentGunTimeInMinutes, for its rent price in
        /// cash, and equips it.
        /// </summary>
        public void OnRentButtonPressed()
        {
            WeaponUpgradeData weaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(_gunName);
            GameData gamedata = DataManager.Instance.Gamedata;
            if (weaponUpgradeData == null || !IsShopWeapon(weaponUpgradeData) || gamedata.Unlockgun.Contains(_gunName))
            {
                return;
            }

            if (gamedata.Cash < weaponUpgradeData.weaponUnlockParameters.rentPrice)
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
                return;
            }

            string gunName = _gunName;
            gamedata.Cash -= weaponUpgradeData.weaponUnlockParameters.rentPrice;
            gamedata.Unlockgun.Add(gunName, true);
            gamedata.RentgunsList.Add(gunName, true);
            DataManager.Instance.SaveGameData();
            OnGunRented(gunName);
            TimerConnection.Instance.UnlockItem(gunName, DateTime.UtcNow.AddMinutes(DataManager.Instance.rentGunTimeInMinutes));
            GunSelectButton(gunName);
        }

        /// <summary>
        /// Tells the listeners that a gun was rented, once it is in the gun lists.
        /// </summary>
        public void OnGunRented(string gunName)
        {
            if (gunRented != null)
            {
                gunRented(gunName);
            }

            if (gunName == _gunName)
            {
                ShowGunDetails();
            }
        }

        /// <summary>
        /// Upgrades the selected weapon, owned outright, to its next level. A free upgrade from
        /// the daily bonus is used first, otherwise the step's price in gold. A step with minutes
        /// completes when its timer runs out, otherwise at once.
        /// </summary>
        public void OnUpgradeButtonPressed()
        {
            GunWeaponUpgrader upgrader;
            GameData gamedata = DataManager.Instance.Gamedata;
            if (!gunWeaponUpgraders.TryGetValue(_gunName, out upgrader) || !gamedata.Unlockgun.Contains(_gunName) ||
                gamedata.RentgunsList.Contains(_gunName) || TimerUpgrader.Instance.IsUpgrading(_gunName))
            {
                return;
            }

            upgrader.LoadData();
            WeaponUpgradeParameters nextUpgrade = upgrader.GetNextUpgradeParameters();
            if (nextUpgrade == null)
            {
                return;
            }

            if (gamedata.FreeGunUpgrade > 0)
            {
                gamedata.FreeGunUpgrade--;
            }
            else if (gamedata.Gold >= nextUpgrade.price)
            {
                gamedata.Gold -= nextUpgrade.price;
            }
            else
            {
                MainMenuManager.Instance.notEnoughGoldPopup.OpenNotEnoughGoldPopup();
                return;
            }

            DataManager.Instance.SaveGameData();
            if (nextUpgrade.minutes > 0)
            {
                TimerUpgrader.Instance.StartUpgrade(_gunName, DateTime.UtcNow.AddMinutes(nextUpgrade.minutes));
            }
            else
            {
                OnGunUpgraded(_gunName);
            }

            gunUpgradePopup.SetActive(true);
            ShowGunDetails();
        }

        /// <summary>
        /// Takes DataManager.watchVideoToSkipMinute minutes off the selected weapon's running upgrade for a watched
        /// rewarded video; with no video ready, the video-not-available popup offers a retry.
        /// </summary>
        public void OnSkip10MinButtonPressed()
        {
            string gunName = _gunName;
            if (!TimerUpgrader.Instance.IsUpgrading(gunName))
            {
                return;
            }

            Action skip = () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
                TimerUpgrader.Instance.SkipMinutes(gunName, DataManager.Instance.watchVideoToSkipMinute);
            };
            HeyzapAdManager.Instance.ViewRewardBasedVideo(skip, () => MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(skip), true, "skipUpgrade");
        }

        /// <summary>
        /// Raises a gun to its next level and tells the listeners the level reached.
        /// </summary>
        public void OnGunUpgraded(string gunName)
        {
            GunWeaponUpgrader upgrader = gunWeaponUpgraders[gunName];
            upgrader.LoadData();
            upgrader.UpgradeGun();
            DataManager.Instance.SaveGameData();
            if (gunUpgraded != null)
            {
                gunUpgraded(gunName, upgrader.upgradeLevel);
            }

            if (upgradeWeapon != null)
            {
                upgradeWeapon(gunName, upgrader.upgradeLevel);
            }

            if (gunName == _gunName)
            {
                ShowGunDetails();
            }
        }

        /// <summary>
        /// Buys one lot of ammo for the selected weapon for cash; on the med kit it buys one med
        /// kit.
        /// </summary>
        public void OnBuyAmmoButtonPressed()
        {
            GunWeaponUpgrader upgrader;
            if (!gunWeaponUpgraders.TryGetValue(_gunName, out upgrader))
            {
                if (_gunName == MedkitName)
                {
                    MainMenuManager.Instance.OnMedKitPurchase(ammoText);
                }

                return;
            }

            upgrader.LoadData();
            if (upgrader.ammoParameters.ammoToPurchase <= 0)
            {
                return;
            }

            if (DataManager.Instance.Gamedata.Cash >= upgrader.ammoParameters.ammoPrice)
            {
                DataManager.Instance.Gamedata.Cash -= upgrader.ammoParameters.ammoPrice;
                DataManager.Instance.SaveGameData();
                MainMenuManager.Instance.OnWeaponAmmoPurchased(_gunName, upgrader.ammoParameters.ammoToPurchase);
                ammoText.text = "x " + upgrader.ammo;
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        /// <summary>
        /// Shows the selected weapon's name, level, ammo and prices, and only the buttons and
        /// timers that apply to it: buy and rent for a shop weapon not owned (buy also while
        /// rented), upgrade for one owned outright, the rent timer while rented, and the upgrade
        /// timer while an upgrade runs.
        /// </summary>
        public void ShowGunDetails()
        {
            if (string.IsNullOrEmpty(_gunName))
            {
                return;
            }

            GameData gamedata = DataManager.Instance.Gamedata;
            gunNameText.text = DataManager.Instance.spacevalaNam.ContainsKey(_gunName) ? DataManager.Instance.spacevalaNam[_gunName] : _gunName;

            WeaponUpgradeData weaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(_gunName);
            GunWeaponUpgrader upgrader;
            gunWeaponUpgraders.TryGetValue(_gunName, out upgrader);
            bool owned = gamedata.Unlockgun.Contains(_gunName);
            bool rented = gamedata.RentgunsList.Contains(_gunName);
            bool shopWeapon = weaponUpgradeData != null && IsShopWeapon(weaponUpgradeData);
            bool upgrading = TimerUpgrader.Instance.IsUpgrading(_gunName);

            unlockButton.gameObject.SetActive(shopWeapon && (!owned || rented));
            rentButton.gameObject.SetActive(shopWeapon && !owned);
            if (weaponUpgradeData != null)
            {
                unlockPriceText.text = weaponUpgradeData.weaponUnlockParameters.price.ToString();
                rentPriceText.text = weaponUpgradeData.weaponUnlockParameters.rentPrice.ToString();
            }

            rentTimer.gameObject.SetActive(rented);
            rentTimerCircle.gameObject.SetActive(rented);

            upgradeTimer.gameObject.SetActive(upgrading);
            upgradeTimerCircle.gameObject.SetActive(upgrading);
            skip10Min.gameObject.SetActive(upgrading);
            instantDelivery.gameObject.SetActive(upgrading);

            if (upgrader == null)
            {
                // Only the med kit has no upgrader: it is bought one at a time for cash.
                bool medkit = _gunName == MedkitName;
                upgradeButton.gameObject.SetActive(false);
                upgradeLevelText.text = string.Empty;
                ammoText.text = medkit ? "x " + gamedata.MedKit : string.Empty;
                ammoPriceText.text = DataManager.Instance.medkitPrice.ToString();
                buyAmmoButton.gameObject.SetActive(medkit);
                return;
            }

            upgrader.LoadData();
            WeaponUpgradeParameters nextUpgrade = upgrader.GetNextUpgradeParameters();
            upgradeButton.gameObject.SetActive(owned && !rented && !upgrading && nextUpgrade != null);
            upgradePriceText.text = nextUpgrade != null ? nextUpgrade.price.ToString() : string.Empty;
            upgradeLevelText.text = upgrader.upgradeLevel + "/" + (upgrader.weaponUpgardes.Count - 1);
            ammoText.text = "x " + upgrader.ammo;
            ammoPriceText.text = upgrader.ammoParameters.ammoPrice.ToString();
            buyAmmoButton.gameObject.SetActive(upgrader.ammoParameters.ammoToPurchase > 0);
        }

        /// <summary>
        /// Only primary and secondary weapons are bought and rented here.
        /// </summary>
        private bool IsShopWeapon(WeaponUpgradeData weaponUpgradeData)
        {
            return weaponUpgradeData.weaponCategory == WeaponCategory.Primary ||
                   weaponUpgradeData.weaponCategory == WeaponCategory.Secondary;
        }
    }
}
