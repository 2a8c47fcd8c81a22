/*
 * Percentage damage reduction: Initialize turns effectValue into a fraction and subscribes
 * GetAffectedDamage to the player's onDamageOccured event, where GetDamage scales incoming damage
 * down.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class DamageReductionEffect : IPlayerItemDamageEffect, IPlayerItemEffect
    {
        public float reductionValue;

        #region IPlayerItemEffect Callbacks

        public virtual void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            reductionValue = effectValue / 100;
            if (playerManager != null)
            {
                playerManager.damageHandler.onDamageOccured += GetAffectedDamage;
            }
        }

        #endregion

        #region IPlayerItemDamageEffect Callback

        public virtual float GetAffectedDamage(float damage)
        {
            return GetDamage(damage);
        }

        #endregion

        public float GetDamage(float damage)
        {
            // With effectValue 25, reductionValue is 0.25, so 40 damage becomes 40 - 10 = 30; an
            // effectValue of 100 gives 0.
            damage -= damage * reductionValue;
            return damage;
        }
    }
}
