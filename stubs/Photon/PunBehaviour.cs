// Stand-in for Photon PUN 1 (Photon.PunBehaviour: empty virtual callbacks for the scripts that override them).
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon
{
    // PUN's Photon.MonoBehaviour is left out: the game's files that import both Photon and UnityEngine and derive from
    // MonoBehaviour would find the name ambiguous. PunBehaviour carries its photonView instead.
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView cachedView;
        public PhotonView photonView { get { return cachedView != null ? cachedView : (cachedView = GetComponent<PhotonView>()); } }

        public virtual void OnConnectedToPhoton() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
        public virtual void OnReceivedRoomListUpdate() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
        public virtual void OnUpdatedFriendList() { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
    }
}
