using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The weapon catalogue asset, loaded from Resources by the name "WeaponUpgradeDataHolder". If
    /// that fails an empty instance is used, so every lookup returns null or None.
    /// </summary>
    public class WeaponUpgradeDataHolder : ScriptableObject
    {
        private static WeaponUpgradeDataHolder instance;

        public List<WeaponUpgradeData> weaponUpgradeDataList = new List<WeaponUpgradeData>();

        public static WeaponUpgradeDataHolder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<WeaponUpgradeDataHolder>("WeaponUpgradeDataHolder");
                    if (instance == null)
                    {
                        instance = CreateInstance<WeaponUpgradeDataHolder>();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Null when no weapon has that name.
        /// </summary>
        public WeaponUpgradeData GetWeaponUpgradeDataOf(string weaponName)
        {
            for (int i = 0; i < weaponUpgradeDataList.Count; i++)
            {
                if (weaponUpgradeDataList[i].name == weaponName)
                {
                    return weaponUpgradeDataList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Null when no weapon has that id (id 11 belonged to the removed flame thrower).
        /// </summary>
        public WeaponUpgradeData GetWeaponUpgradeDataOf(byte weaponId)
        {
            for (int i = 0; i < weaponUpgradeDataList.Count; i++)
            {
                if (weaponUpgradeDataList[i].weaponId == weaponId)
                {
                    return weaponUpgradeDataList[i];
                }
            }

            return null;
        }

        public WeaponCategory GetCategoryOfWeapon(string weaponName)
        {
            WeaponUpgradeData weaponUpgradeData = GetWeaponUpgradeDataOf(weaponName);
            return weaponUpgradeData != null ? weaponUpgradeData.weaponCategory : WeaponCategory.None;
        }

        /// <summary>
        /// The weapons first offered at exactly this player level, in catalogue order.
        /// </summary>
        public List<string> GetWeaponsAtLevel(int level)
        {
            List<string> weapons = new List<string>();
            for (int i = 0; i < weaponUpgradeDataList.Count; i++)
            {
                if (weaponUpgradeDataList[i].weaponUnlockParameters.level == level)
                {
                    weapons.Add(weaponUpgradeDataList[i].name);
                }
            }

            return weapons;
        }

        /// <summary>
        /// The weapons offered at this player level or any lower one, in catalogue order.
        /// </summary>
        public List<string> GetWeaponsDownAtLevel(int level)
        {
            List<string> weapons = new List<string>();
            for (int i = 0; i < weaponUpgradeDataList.Count; i++)
            {
                if (weaponUpgradeDataList[i].weaponUnlockParameters.level <= level)
                {
                    weapons.Add(weaponUpgradeDataList[i].name);
                }
            }

            return weapons;
        }
    }
}
