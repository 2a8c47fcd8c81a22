/*
 * Supplies player ability rules for game modes by forwarding gate opening, damage scaling and
 * respawn checks to the GameModeManager singleton, which must exist whenever any method is called.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GameModePlayerAbilityParameters : IPlayerAbilityParameters
    {
        public bool CanPlayerOpenGate()
        {
            return GameModeManager.Instance.CanPlayerOpenGate();
        }

        public float GetApplicableDamage(float damage)
        {
            return GameModeManager.Instance.GetApplicableDamage(damage);
        }

        public bool IsRespawnable()
        {
            return GameModeManager.Instance.IsRespawnable();
        }
    }

}
