using UnityEngine;
using UnityEngine.UI;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The online panel of a private room's master, listing the friends to invite: the room's
    /// name to give them (a private room is joined by name) and each Facebook friend with the
    /// online status Photon found for them. Once enough players are in, the room's player list
    /// takes over.
    /// </summary>
    public class OnlineInviteFriendListPanel : MonoBehaviour
    {
        public Text roomNameText;
        public Text friendRowPrefab;
        public Transform friendListContent;

        void OnEnable()
        {
            roomNameText.text = NetworkManager.Instance.Roomname;
            FillFriendList();
            // The statuses arrive later through OnUpdatedFriendList.
            NetworkManager.Instance.SendFriendsStatusRequestToPhoton();
        }

        void OnUpdatedFriendList()
        {
            FillFriendList();
        }

        void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            if (NetworkManager.Instance.GetNumberofPlayerInRoom() >= UIManager.Instance.online_playerListPanel.MinPlayerTostartGame)
            {
                OnDoneButtonClicked();
            }
        }

        /// <summary>
        /// Stops inviting and waits in the room's player list.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            gameObject.SetActive(false);
            UIManager.Instance.online_playerListPanel.OnEnableInUI();
        }

        void FillFriendList()
        {
            for (int i = friendListContent.childCount - 1; i >= 0; i--)
            {
                Destroy(friendListContent.GetChild(i).gameObject);
            }
            Friend[] friends = FBFriendsData.Load().Friends;
            for (int i = 0; i < friends.Length; i++)
            {
                Text row = Instantiate(friendRowPrefab, friendListContent);
                row.text = friends[i].FName + (IsOnline(friends[i].FId) ? " (online)" : string.Empty);
            }
        }

        bool IsOnline(string friendId)
        {
            if (PhotonNetwork.Friends != null)
            {
                for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
                {
                    if (PhotonNetwork.Friends[i].UserId == friendId)
                    {
                        return PhotonNetwork.Friends[i].IsOnline;
                    }
                }
            }
            return false;
        }
    }
}
