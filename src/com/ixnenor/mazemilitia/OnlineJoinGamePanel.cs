using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The online panel for joining a room: by the name typed in, or any open room of the current
    /// game mode. It shows the region the player is connected to, and closes once a room is joined.
    /// </summary>
    public class OnlineJoinGamePanel : MonoBehaviour
    {
        public Text regionText;
        public InputField roomNameInputField;

        /// <summary>
        /// Joins the room named in the input field; nothing happens while it is empty. A full room
        /// is reported by NetworkManager's join failure.
        /// </summary>
        public void OnJoinRoomButtonClicked()
        {
            string roomName = roomNameInputField.text;
            if (string.IsNullOrEmpty(roomName))
            {
                return;
            }
            NetworkManager.Instance.IsPlay = true;
            NetworkManager.Instance.JoinRoomBy(roomName, null);
        }

        /// <summary>
        /// Plays in any open public room of the current mode; with none open, NetworkManager
        /// creates one on a random maze.
        /// </summary>
        public void OnPlayButtonClicked()
        {
            GameManager.Instance.roomtype = RoomType.Public;
            NetworkManager.Instance.IsPlay = true;
            NetworkManager.Instance.JoinRandomRoom();
        }

        void OnJoinedRoom()
        {
            gameObject.SetActive(false);
        }
    }
}
