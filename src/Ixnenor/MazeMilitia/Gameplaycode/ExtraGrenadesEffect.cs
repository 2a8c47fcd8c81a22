/*
 * Raises the frag grenade usage limit on MainMenuManager by effectValue truncated to an int. It
 * does nothing when no MainMenuManager instance exists; playerManager and time are unused.
 */
using Ixnenor.MazeMilitia.Communication;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class ExtraGrenadesEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if(MainMenuManager.Instance)
            {
                MainMenuManager.Instance.IncreaseFragGrenadeUsageLimitBy((int)effectValue);
            }
        }
    }
}
