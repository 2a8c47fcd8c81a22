namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The rules a player plays by: how much of a hit it takes, whether it may open the gate and
    /// whether it comes back after dying. PlayerInjector picks the set for the game mode.
    /// </summary>
    public interface IPlayerAbilityParameters
    {
        float GetApplicableDamage(float damage);

        bool CanPlayerOpenGate();

        bool IsRespawnable();
    }
}
