namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of PropackEffector. The owner sends whether its pro pack is on as an RPC
    /// to the other copies of the player, which take it through the mediator.
    /// </summary>
    public class PropackEffectorPhoton : Photon.PunBehaviour, IPropackEffectParticipant, IPlayerParticipant
    {
        public PropackEffectorMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        public void SendPropackStatus(bool enabled)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcPropackStatus", PhotonTargets.Others, enabled);
            }
        }

        public void ReceivePropackStatus(bool enabled)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceivePropackStatus(enabled);
        }

        [PunRPC]
        private void RpcPropackStatus(bool enabled)
        {
            ReceivePropackStatus(enabled);
        }
    }
}
