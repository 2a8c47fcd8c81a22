/*
 * Ability rules with no game-mode limits: damage passes through unchanged, gates can always be
 * opened and respawning is always allowed.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class SimplePlayerAbilityParameters : IPlayerAbilityParameters
    {
        public float GetApplicableDamage(float damage)
        {
            return damage;
        }

        public bool CanPlayerOpenGate()
        {
            return true;
        }

        public bool IsRespawnable()
        {
            return true;
        }
    }

}
