/*
 * Percentage reduction applied only to pulse pistol damage: Initialize hooks the inherited
 * GetAffectedDamage to onPulsePistolDamage rather than the general onDamageOccured event.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class PulsePistolDamageEffect : DamageReductionEffect
    {
        #region IPlayerItemDamageEffect Callbacks

        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            reductionValue = effectValue / 100;
            if (playerManager != null)
            {
                playerManager.damageHandler.onPulsePistolDamage += GetAffectedDamage;
            }
        }

        #endregion
    }
}
