using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The maze's exit. Its "Gate" trigger lets a player through once the player is allowed to
    /// open it (PlayerManager checks the rules); that player wins the round. The gate stays open
    /// until the next round starts.
    /// </summary>
    public class GateController : MonoBehaviour
    {
        /// <summary>
        /// The part that closes the way out; it is hidden while the gate is open.
        /// </summary>
        public GameObject door;

        private bool _isOpen;

        public void OpenGate()
        {
            if (_isOpen)
            {
                return;
            }
            _isOpen = true;
            if (door != null)
            {
                door.SetActive(false);
            }
        }

        private void CloseGate()
        {
            _isOpen = false;
            if (door != null)
            {
                door.SetActive(true);
            }
        }

        private void OnEnable()
        {
            GameManager.gameRestart += CloseGate;
        }

        private void OnDisable()
        {
            GameManager.gameRestart -= CloseGate;
        }
    }
}
