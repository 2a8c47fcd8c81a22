/*
 * Item effect that raises the player's kevlar health once by effectValue when initialized; time is
 * ignored and playerManager must be non-null.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class ArmourLifeIncreaseEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            playerManager.playerHealth.IncreaseKevlarHealthBy(effectValue);
        }
    }
}
