namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// How a weapon is used: Range weapons fire rounds from a clip; a Knife has no ammo.
    /// </summary>
    public enum WeaponType
    {
        Range,
        Knife
    }
}
