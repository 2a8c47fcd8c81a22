/*
 * Applies the timed after-kill reduction to headshot damage only. Unlike its base, it skips
 * base.Initialize and subscribes to headShotOccured instead of onDamageOccured, so it needs a
 * non-null playerManager.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class HeadShotDamageEffectAfterKill : DamageReductionEffectAfterKill
    {
        #region IPlayerItemEffect Callbacks

        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            playerManager.damageHandler.headShotOccured += GetAffectedDamage;

            playerManager.killedEnemy += KilledEnemy;

            timeOfEffect = time;

            reductionValue = effectValue / 100;
        }

        #endregion
    }
}
