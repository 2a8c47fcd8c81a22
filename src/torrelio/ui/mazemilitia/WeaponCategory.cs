namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The shop slot of a weapon. None marks a weapon that is not sold or equipped from the shop.
    /// </summary>
    public enum WeaponCategory
    {
        None,
        Primary,
        Secondary,
        Melee,
        Explosive
    }
}
