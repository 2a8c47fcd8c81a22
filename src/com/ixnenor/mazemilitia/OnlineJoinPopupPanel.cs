using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The popup for joining a friend's online room by invitation: the friend's private room is
    /// hidden, so it is joined by the name typed in.
    /// </summary>
    public class OnlineJoinPopupPanel : MonoBehaviour
    {
        public InputField roomNameInputField;

        /// <summary>
        /// Joins at once when connected; otherwise online play is started and the join waits
        /// for the lobby, as a join that skips the create/join panel.
        /// </summary>
        public void OnJoinButtonClicked()
        {
            string roomName = roomNameInputField.text;
            if (string.IsNullOrEmpty(roomName))
            {
                return;
            }
            if (PhotonNetwork.connected)
            {
                NetworkManager.Instance.JoinInvitedRoom(roomName);
            }
            else
            {
                gameObject.SetActive(false);
                NetworkManager.Instance.IsPlay = true;
                NetworkManager.Instance.JoinedButtonAction = () =>
                {
                    NetworkManager.Instance.JoinInvitedRoom(roomName);
                };
                MainMenuManager.Instance.OnMultiplayerButtonPressed();
            }
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
