namespace Ixnenor.MazeMilitia.Communication
{
    /// <summary>
    /// A perk that changes the damage the player takes: it gets the incoming damage and returns
    /// the damage that is left.
    /// </summary>
    public interface IPlayerItemDamageEffect
    {
        float GetAffectedDamage(float damage);
    }
}
