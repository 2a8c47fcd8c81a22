using System.Collections.Generic;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// One weapon's ammo and upgrade level as the player owns them, over its catalogue entry.
    /// ammo and upgradeLevel are working copies: LoadData refreshes them from the save, and
    /// callers write ammo back to Gamedata.ammoCount themselves.
    /// </summary>
    public class GunWeaponUpgrader
    {
        public string weaponName;
        public int ammo;

        /// <summary>
        /// 0 for a weapon never upgraded; an index into weaponUpgardes.
        /// </summary>
        public int upgradeLevel;

        public AmmoParameters ammoParameters;
        public List<WeaponUpgradeParameters> weaponUpgardes;

        public GunWeaponUpgrader(WeaponUpgradeData weaponUpgradeData)
        {
            weaponName = weaponUpgradeData.name;
            ammoParameters = weaponUpgradeData.ammoParameters;
            weaponUpgardes = weaponUpgradeData.weaponUpgardes;
        }

        /// <summary>
        /// A weapon with no saved ammo count is given its default ammo, stored so that what is spent
        /// counts down from it; one with no saved level is at level 0.
        /// </summary>
        public void LoadData()
        {
            GameData gamedata = DataManager.Instance.Gamedata;
            upgradeLevel = gamedata.upgradeLevel[weaponName];
            if (!gamedata.ammoCount.Contains(weaponName))
            {
                gamedata.ammoCount.AddOrUpdate(weaponName, ammoParameters.defaultAmmo);
            }
            ammo = gamedata.ammoCount[weaponName];
        }

        /// <summary>
        /// The step to the next level, or null at the last level.
        /// </summary>
        public WeaponUpgradeParameters GetNextUpgradeParameters()
        {
            int nextLevel = upgradeLevel + 1;
            return nextLevel < weaponUpgardes.Count ? weaponUpgardes[nextLevel] : null;
        }

        /// <summary>
        /// Raises the level by one and stores it; at the last level nothing changes.
        /// </summary>
        public void UpgradeGun()
        {
            if (upgradeLevel + 1 < weaponUpgardes.Count)
            {
                upgradeLevel++;
                DataManager.Instance.Gamedata.upgradeLevel.AddOrUpdate(weaponName, upgradeLevel);
            }
        }

        /// <summary>
        /// Takes one level back and stores it; a weapon at level 0 stays there.
        /// </summary>
        public void ReverseGunUpgrade()
        {
            if (upgradeLevel > 0)
            {
                upgradeLevel--;
                DataManager.Instance.Gamedata.upgradeLevel.AddOrUpdate(weaponName, upgradeLevel);
            }
        }
    }
}
