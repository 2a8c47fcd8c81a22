namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// What an outfit item does for the player wearing it (PlayerItemsEffectManager applies it).
    /// </summary>
    public enum ItemFunctions
    {
        ppDamMinus,
        headDamMinus,
        extraMedkit,
        extraGrenades,
        healthPlus,
        armourHealthPlus,
        extraC4,
        damageMinus,
        speedPlus,
        headDamMinusAfterKill,
        healthAddPerKill,
        damageMinusAfterKill
    }
}
