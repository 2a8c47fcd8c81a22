/*
 * Percentage reduction applied to headshot damage only: Initialize hooks GetAffectedDamage to
 * headShotOccured instead of onDamageOccured, so this effect does not reduce ordinary hits.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class HeadshotDamageEffect : DamageReductionEffect
    {
        #region IPlayerItemDamageEffect Callbacks

        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            reductionValue = effectValue / 100;
            if (playerManager != null)
            {
                playerManager.damageHandler.headShotOccured += GetAffectedDamage;
            }
        }

        #endregion
    }
}
