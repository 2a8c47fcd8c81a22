namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Answers whether the player may use a weapon during a match.
    /// </summary>
    public interface IInGameWeaponStatus
    {
        bool GetInGameUnlockStatusOfWeapon(string weaponName);
    }
}
