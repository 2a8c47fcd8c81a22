using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The players of the online room, waiting for the match, with the room's master client. The
    /// match starts once per room: in a quick join at once, otherwise when the master has enough
    /// players; the master marks the room started ("IGS") and the others follow.
    /// </summary>
    public class OnlinePlayerListPanel : MonoBehaviour
    {
        public int MinPlayerTostartGame = 2;
        public Text playerRowPrefab;
        public Transform playerListContent;
        public Text masterClientText;

        /// <summary>
        /// Shows the list; a join that went straight from the menu into a room still has the
        /// loading screen up, so it is taken down, unless the match started at once and needs it.
        /// </summary>
        public void OnEnableInUI()
        {
            gameObject.SetActive(true);
            if (gameObject.activeSelf && StartScreenUIManager.Instance.loadingPanel.gameObject.activeInHierarchy)
            {
                StartScreenUIManager.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
            }
        }

        void OnEnable()
        {
            RefreshPlayerList();
            CheckForGameStart();
        }

        void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            RefreshPlayerList();
            CheckForGameStart();
        }

        void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            RefreshPlayerList();
        }

        void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            RefreshPlayerList();
        }

        void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
        {
            CheckForGameStart();
        }

        /// <summary>
        /// Starts the match, once per room: the maze's online scene loads behind the loading
        /// screen. The master marks the room started, so the players waiting in it follow.
        /// </summary>
        public void ForGameStartProcess()
        {
            if (NetworkManager.Instance.gameIsGoingToStartAlreadyCalled)
            {
                return;
            }
            NetworkManager.Instance.gameIsGoingToStartAlreadyCalled = true;
            if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.SetCustomProperties(new Hashtable() { { "IGS", true } });
            }
            gameObject.SetActive(false);
            MainMenuManager.Instance.LoadSceneForGamePlay(GameManager.Instance.Mazename + "Online");
        }

        /// <summary>
        /// Closes the list after a match or when leaving online play, so the next room starts
        /// afresh.
        /// </summary>
        public void ForGameEndProcess()
        {
            NetworkManager.Instance.gameIsGoingToStartAlreadyCalled = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The new master takes over starting the match once the room has enough players.
        /// </summary>
        public void BecameNewMasterClient()
        {
            if (NetworkManager.Instance.GetNumberofPlayerInRoom() >= MinPlayerTostartGame)
            {
                ForGameStartProcess();
            }
        }

        /// <summary>
        /// Leaves this room to play another: back in the lobby the create/join panel opens again.
        /// </summary>
        public void OnJoinAnotherRoomButtonClicked()
        {
            NetworkManager.Instance.IsPlay = false;
            gameObject.SetActive(false);
            NetworkManager.Instance.JoinAnotherRoom();
        }

        /// <summary>
        /// The master starts once the room has enough players; the others start when the master
        /// has marked the room started.
        /// </summary>
        void CheckForGameStart()
        {
            if (!PhotonNetwork.inRoom)
            {
                return;
            }
            if (PhotonNetwork.isMasterClient)
            {
                if (NetworkManager.Instance.GetNumberofPlayerInRoom() >= MinPlayerTostartGame)
                {
                    ForGameStartProcess();
                }
            }
            else if (PhotonNetwork.room.CustomProperties.ContainsKey("IGS") && (bool)PhotonNetwork.room.CustomProperties["IGS"])
            {
                ForGameStartProcess();
            }
        }

        void RefreshPlayerList()
        {
            for (int i = playerListContent.childCount - 1; i >= 0; i--)
            {
                Destroy(playerListContent.GetChild(i).gameObject);
            }
            PhotonPlayer[] players = NetworkManager.Instance.GetPlayerList();
            for (int i = 0; i < players.Length; i++)
            {
                Text row = Instantiate(playerRowPrefab, playerListContent);
                row.text = players[i].NickName;
            }
            PhotonPlayer master = PhotonNetwork.masterClient;
            masterClientText.text = master != null ? master.NickName : string.Empty;
        }
    }
}
