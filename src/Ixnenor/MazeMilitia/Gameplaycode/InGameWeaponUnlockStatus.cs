namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A weapon is usable in a match when the saved game has it unlocked; rented guns are kept in
    /// the unlocked list too while the rent lasts.
    /// </summary>
    public class InGameWeaponUnlockStatus : IInGameWeaponStatus
    {
        public bool GetInGameUnlockStatusOfWeapon(string weaponName)
        {
            if (string.IsNullOrEmpty(weaponName))
            {
                return false;
            }
            return torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Unlockgun.Contains(weaponName);
        }
    }
}
