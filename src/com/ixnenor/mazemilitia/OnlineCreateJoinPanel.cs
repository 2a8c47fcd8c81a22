using UnityEngine;
using UnityEngine.UI;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The first online panel, shown once the lobby is joined: create a room, join one, or quick
    /// play. It shows the region the player is connected to.
    /// </summary>
    public class OnlineCreateJoinPanel : MonoBehaviour
    {
        public Text regionCode;
        public Button createButton;

        public void EnableInUi()
        {
            gameObject.SetActive(true);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Joins a random room as a quick join; the menu's quick play also queues this until the
        /// lobby is joined.
        /// </summary>
        public void OnQuickPlayButtonClicked()
        {
            NetworkManager.Instance.IsQuickJoin = true;
            NetworkManager.Instance.QuickPlay();
        }

        /// <summary>
        /// Creating a room starts with the choice of its game mode.
        /// </summary>
        public void OnCreateButtonClicked()
        {
            DisableInUi();
            UIManager.Instance.online_ModeSelectPanel.gameObject.SetActive(true);
        }

        public void OnJoinButtonClicked()
        {
            DisableInUi();
            UIManager.Instance.online_JoinGamePanel.gameObject.SetActive(true);
        }
    }
}
