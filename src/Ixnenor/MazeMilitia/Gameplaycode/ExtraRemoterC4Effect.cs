/*
 * Raises MainMenuManager's remoter usage limit by effectValue truncated to an int, so 2.9 adds 2;
 * nothing happens without a MainMenuManager instance.
 */
using Ixnenor.MazeMilitia.Communication;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class ExtraRemoterC4Effect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if(MainMenuManager.Instance)
            {
                MainMenuManager.Instance.IncreaseRemoterUsageLimitBy((int)effectValue);
            }
        }
    }
}
