/*
 * Damage reduction that only applies for timeOfEffect seconds after the player kills an enemy.
 * base.Initialize subscribes the overridden GetAffectedDamage to damage events. That method
 * returns damage unchanged until KilledEnemy starts the coroutine that holds effectAllowed true
 * for the window.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using MovementEffects;
    using Ixnenor.MazeMilitia.Communication;

    public class DamageReductionEffectAfterKill : DamageReductionEffect
    {
        public float timeOfEffect;

        /// <summary>
        /// Stays false until the first kill, so the reduction is off from the start.
        /// </summary>
        public bool effectAllowed;

        private MovementEffects.CoroutineHandle _effectActivator;

        #region IPlayerItemEffect Callbacks

        public override void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            base.Initialize(playerManager, effectValue, time);
            if(playerManager != null)
            {
                playerManager.killedEnemy += KilledEnemy;
            }

            timeOfEffect = time;
        }

        #endregion

        #region IPlayerItemDamageEffect Callbacks

        public override float GetAffectedDamage(float damage)
        {
            if (effectAllowed)
            {
                return GetDamage(damage);
            }
            else
            {
                return damage;
            }
        }

        #endregion

        #region EventCallbacks

        public void KilledEnemy()
        {
            // Stops any running window first, so a new kill restarts the full timeOfEffect instead
            // of being cut short by the earlier coroutine's reset.
            Timing.KillCoroutines(_effectActivator);
            _effectActivator = Timing.RunCoroutine(EffectActivation());
        }

        private IEnumerator<float> EffectActivation()
        {
            effectAllowed = true;
            yield return Timing.WaitForSeconds(timeOfEffect);
            effectAllowed = false;
        }

        #endregion

    }
}
