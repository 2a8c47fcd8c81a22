/*
 * One-time item effect that raises the player's health by effectValue when initialized; a null
 * playerManager skips it and time is unused.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class HealthIncreaseEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if(playerManager != null)
            {
                playerManager.playerHealth.IncreaseHealthBy(effectValue);
            }

        }
    }
}
