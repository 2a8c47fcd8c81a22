using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// Connects the player to the Photon cloud in a chosen region. What follows the connection
    /// (the lobby, rooms, the online panels) is NetworkManager's.
    /// </summary>
    public class PhotonLauncher : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake by the first instance only.
        /// </summary>
        public static PhotonLauncher Instance;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            // NetworkManager joins its own SQL lobby from OnConnectedToMaster, so the default
            // lobby is not joined on connection; the same holds after every room left.
            PhotonNetwork.autoJoinLobby = false;
        }

        /// <summary>
        /// Connects to the region's server. With CloudRegionCode.none the region of the player's
        /// settings is used, as the online panels show it; with none there as well, the best
        /// server is picked. Only players of the same game version meet. A call while connected
        /// or connecting does nothing.
        /// </summary>
        public void Connect(CloudRegionCode regionCode)
        {
            if (PhotonNetwork.connected || PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToMasterserver)
            {
                return;
            }

            // The online session owns the match manager. It goes when the session ends (a
            // disconnect reloads the menu).
            Ixnenor.MazeMilitia.Gameplaycode.GameManager.StartSession();

            if (regionCode == CloudRegionCode.none)
            {
                regionCode = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.regionCode;
            }

            // Facebook players go by their Facebook id, which is what NetworkManager asks
            // Photon about when it looks up the friends' status.
            string userId = UserProfileInfo.Uid;
            PhotonNetwork.AuthValues = string.IsNullOrEmpty(userId) ? null : new AuthenticationValues(userId);

            DebugHelper.Log("Connecting to Photon, region : " + regionCode);
            if (regionCode == CloudRegionCode.none)
            {
                PhotonNetwork.ConnectToBestCloudServer(Application.version);
            }
            else
            {
                PhotonNetwork.ConnectToRegion(regionCode, Application.version);
            }
        }
    }
}
