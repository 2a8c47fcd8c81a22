using System;
using System.Collections.Generic;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// One weapon of the catalogue: its id (sent in place of the name in cloud and notification
    /// data), shop slot, unlock and rent prices, ammo and upgrade steps.
    /// </summary>
    [Serializable]
    public class WeaponUpgradeData
    {
        public string name;
        public byte weaponId;
        public WeaponCategory weaponCategory;
        public WeaponUnlockParameters weaponUnlockParameters = new WeaponUnlockParameters();
        public AmmoParameters ammoParameters = new AmmoParameters();

        /// <summary>
        /// Entry 0 is the weapon as bought; entry n is upgrade level n, so a weapon with six
        /// entries can be upgraded five times.
        /// </summary>
        public List<WeaponUpgradeParameters> weaponUpgardes = new List<WeaponUpgradeParameters>();
    }

    [Serializable]
    public class WeaponUnlockParameters
    {
        /// <summary>
        /// The player level from which the weapon is offered (GetWeaponsAtLevel).
        /// </summary>
        public int level;

        /// <summary>
        /// Cash to buy the weapon for good.
        /// </summary>
        public int price;

        /// <summary>
        /// Cash to rent the weapon for DataManager.rentGunTimeInMinutes.
        /// </summary>
        public int rentPrice;
    }

    [Serializable]
    public class AmmoParameters
    {
        /// <summary>
        /// Ammo owned before the first purchase, while the save holds no count for the weapon.
        /// </summary>
        public int defaultAmmo;

        /// <summary>
        /// Cash for one purchase of ammoToPurchase rounds; a weapon with ammoToPurchase 0 sells
        /// no ammo.
        /// </summary>
        public int ammoPrice;

        public int ammoToPurchase;
    }

    [Serializable]
    public class WeaponUpgradeParameters
    {
        /// <summary>
        /// Gold to reach this level.
        /// </summary>
        public int price;

        /// <summary>
        /// How long the upgrade to this level takes; 0 completes it at once.
        /// </summary>
        public float minutes;
    }
}
