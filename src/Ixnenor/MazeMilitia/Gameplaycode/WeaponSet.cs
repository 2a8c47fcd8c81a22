using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The pair of guns the player carries into a match: one primary and one secondary.
    /// </summary>
    public class WeaponSet
    {
        public string primaryGunName;
        public string secondGunName;

        public bool IsOfWeaponSet(string weaponName)
        {
            if (string.IsNullOrEmpty(weaponName))
            {
                return false;
            }
            return weaponName == primaryGunName || weaponName == secondGunName;
        }

        /// <summary>
        /// The other gun of the pair: the secondary for the primary, and the primary for anything
        /// else.
        /// </summary>
        public string GetAlternativeWeapon(string weaponName)
        {
            return weaponName == primaryGunName ? secondGunName : primaryGunName;
        }

        /// <summary>
        /// A gun bought during the match takes the slot of its category. Explosives and weapons
        /// of no category do not change the pair.
        /// </summary>
        public void SetNewlyPurchasedWeapon(string weaponName)
        {
            switch (WeaponUpgradeDataHolder.Instance.GetCategoryOfWeapon(weaponName))
            {
                case WeaponCategory.Primary:
                    primaryGunName = weaponName;
                    break;
                case WeaponCategory.Secondary:
                    secondGunName = weaponName;
                    break;
            }
        }
    }
}
