/*
 * Adds effectValue, truncated to an int so 2.9 adds 2, to the UI data manager's medkit usage
 * limit. It is skipped when that manager has no instance.
 */
using Ixnenor.MazeMilitia.Communication;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class ExtraMedkitEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if(torrelio.ui.mazemilitia.DataManager.Instance)
            {
                torrelio.ui.mazemilitia.DataManager.Instance.medKitUsageLimit += (int)effectValue;
            }
        }
    }
}
