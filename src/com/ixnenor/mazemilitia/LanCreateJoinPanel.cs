using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The first LAN panel, shown once the lobby scene has loaded: host a game or join one.
    /// </summary>
    public class LanCreateJoinPanel : MonoBehaviour
    {
        public void EnableInUi()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hosting starts with the choice of the game mode.
        /// </summary>
        public void OnHostButtonClicked()
        {
            gameObject.SetActive(false);
            UIManager.Instance.lan_ModeSelectPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// The join panel looks for games on the local network while it is open.
        /// </summary>
        public void OnJoinButtonClicked()
        {
            gameObject.SetActive(false);
            UIManager.Instance.lan_JoinGamePanel.gameObject.SetActive(true);
        }
    }
}
