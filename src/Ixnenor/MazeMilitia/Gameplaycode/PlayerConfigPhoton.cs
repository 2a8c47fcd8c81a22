namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of PlayerConfig. The owner sends its avatar id and equipped items as RPCs
    /// to the other copies of the player, which dress the player through the mediator.
    /// </summary>
    public class PlayerConfigPhoton : Photon.PunBehaviour, IPlayerConfigParticipant
    {
        public PlayerConfigMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        public void SendPlayerAvatarId(byte playerId)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPlayerAvatarId", PhotonTargets.Others, playerId);
            }
        }

        public void ReceivePlayerAvatarId(byte playerId)
        {
            if (Mediator != null)
            {
                Mediator.ReceivePlayerAvatarId(playerId);
            }
        }

        /// <summary>
        /// The items travel as the one string PlayerConfig makes of them, "id,id,...:texture".
        /// </summary>
        public void SendEquippedItems(string pItems)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcEquippedItems", PhotonTargets.Others, pItems);
            }
        }

        public void ReceiveEquippedItems(string pItems)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveEquippedItems(pItems);
            }
        }

        [PunRPC]
        private void RpcPlayerAvatarId(byte playerId)
        {
            ReceivePlayerAvatarId(playerId);
        }

        [PunRPC]
        private void RpcEquippedItems(string pItems)
        {
            ReceiveEquippedItems(pItems);
        }
    }
}
