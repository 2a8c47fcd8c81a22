using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of PlayerId. Its Id is the player's PhotonView id, the same on every copy
    /// of the player. The name goes to every copy, the owner's included and players who join
    /// later: a name received on the owner's copy starts its initialisation (or, once
    /// initialised, makes it send its state again). The other details (id, colour, avatar,
    /// Facebook id) go to the other copies only. Only the owner sends, so a value received and
    /// set on a copy is never sent back.
    /// </summary>
    public class PlayerIdPhoton : Photon.PunBehaviour, IPlayerIdParticipant
    {
        public PlayerIdMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public int Id
        {
            get { return photonView != null ? photonView.viewID : 0; }
        }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        #region senders

        public void SendPlayerNameClientMethod(string playerName)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPlayerName", PhotonTargets.AllBuffered, playerName);
            }
        }

        public void SendPlayerIdClientMethod(int playerId)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPlayerId", PhotonTargets.Others, playerId);
            }
        }

        /// <summary>
        /// Photon carries no colours, so the colour travels as its four channels.
        /// </summary>
        public void SendPlayerColorClientMethod(Color playerColor)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPlayerColor", PhotonTargets.Others, playerColor.r, playerColor.g, playerColor.b, playerColor.a);
            }
        }

        public void SendPlayerAvatarNameClientMethod(string playerAvatarName)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPlayerAvatarName", PhotonTargets.Others, playerAvatarName);
            }
        }

        public void SendPlayerFbId(string fbId)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPlayerFbId", PhotonTargets.Others, fbId);
            }
        }

        #endregion

        #region receivers

        public void SetReceivedPlayerName(string playerName)
        {
            if (Mediator != null)
            {
                Mediator.SetReceivedPlayerName(playerName);
            }
        }

        public void SetReceivedPlayerId(int playerId)
        {
            if (Mediator != null)
            {
                Mediator.SetReceivedPlayerId(playerId);
            }
        }

        public void SetReceivedPlayerColor(Color playerColor)
        {
            if (Mediator != null)
            {
                Mediator.SetReceivedPlayerColor(playerColor);
            }
        }

        public void SetReceivedPlayerAvatarName(string playerAvatarName)
        {
            if (Mediator != null)
            {
                Mediator.SetReceivedPlayerAvatarName(playerAvatarName);
            }
        }

        public void SetReceivedPlayerFbId(string fbId)
        {
            if (Mediator != null)
            {
                Mediator.SetReceivedPlayerFbId(fbId);
            }
        }

        #endregion

        #region RPCs

        [PunRPC]
        private void RpcPlayerName(string playerName)
        {
            SetReceivedPlayerName(playerName);
        }

        [PunRPC]
        private void RpcPlayerId(int playerId)
        {
            SetReceivedPlayerId(playerId);
        }

        [PunRPC]
        private void RpcPlayerColor(float r, float g, float b, float a)
        {
            SetReceivedPlayerColor(new Color(r, g, b, a));
        }

        [PunRPC]
        private void RpcPlayerAvatarName(string playerAvatarName)
        {
            SetReceivedPlayerAvatarName(playerAvatarName);
        }

        [PunRPC]
        private void RpcPlayerFbId(string fbId)
        {
            SetReceivedPlayerFbId(fbId);
        }

        #endregion
    }
}
