using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Lets a weapon that aims by hand turn the player's auto shoot off while it is in hand.
    /// </summary>
    public class AimHelper : MonoBehaviour
    {
        public PlayerManager player;

        /// <summary>
        /// "My turn came": true when the weapon is ready in hand, which turns auto shoot off;
        /// false when it is put away, which turns auto shoot back on.
        /// </summary>
        public void MaroVaroAvyo(bool avyo)
        {
            if (player)
            {
                player.SwitchOnAutoShoot(!avyo);
            }
        }
    }
}
