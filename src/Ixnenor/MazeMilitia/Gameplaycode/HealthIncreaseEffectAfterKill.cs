/*
 * Heals the player by the stored effectValue each time the killedEnemy event fires, using
 * IncreaseHealthByValue; with a null playerManager nothing is subscribed.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using Ixnenor.MazeMilitia.Communication;

    public class HealthIncreaseEffectAfterKill : IPlayerItemEffect
    {
        private PlayerManager _player;
        private float _increaseValue;

        #region IPlayerItemEffect Callback

        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            _increaseValue = effectValue;
            if(playerManager != null)
            {
                _player = playerManager;
                playerManager.killedEnemy += KilledEnemy;
            }
        }

        #endregion

        #region EventCallbacks

        private void KilledEnemy()
        {
            // Unity's object check also skips healing once the player object has been destroyed,
            // even though the subscription remains.
            if(_player)
            {
                _player.playerHealth.IncreaseHealthByValue(_increaseValue);
            }
        }

        #endregion
    }
}
