using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Communication
{
    /// <summary>
    /// A perk of an equipped item, applied once to the player wearing it. effectValue is the
    /// item's value for the perk (a percentage or a count); time is how long an after-kill perk
    /// lasts, -1 when the perk has no duration.
    /// </summary>
    public interface IPlayerItemEffect
    {
        void Initialize(PlayerManager playerManager, float effectValue, float time = -1);
    }
}
