namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of GamePlayEventSync. The owner sends each in-match event counter it
    /// changes as an RPC to the other copies of the player, which keep it through the mediator.
    /// </summary>
    public class GamePlayEventSyncPhoton : Photon.PunBehaviour, IGamePlayEventSyncParticipant, IPlayerParticipant
    {
        public GamePlayEventSyncMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        public void SendGameEventCount(string eventName, int count)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcGameEventCount", PhotonTargets.Others, eventName, count);
            }
        }

        public void ReceiveGameEventCount(string eventName, int count)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveGameEventCount(eventName, count);
            }
        }

        [PunRPC]
        private void RpcGameEventCount(string eventName, int count)
        {
            ReceiveGameEventCount(eventName, count);
        }
    }
}
