namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of PlayerAnimationController. The owner's movement values and animation
    /// triggers go as RPCs to the other copies of the player, which play them through the
    /// mediator; the owner has already played them.
    /// </summary>
    public class PlayerAnimationControllerPhoton : Photon.PunBehaviour, IPlayerAnimationControllerParticipant, IPlayerParticipant
    {
        public PlayerAnimationControllerMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        public void SendAnimationParametersClientMethod(float horizontal, float vertical)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcAnimationParameters", PhotonTargets.Others, horizontal, vertical);
            }
        }

        public void ChangeAnimationClientMethod(string trigger)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcChangeAnimation", PhotonTargets.Others, trigger);
            }
        }

        public void SetReceivedAnimationParameterValues(float horizontal, float vertical)
        {
            if (Mediator != null)
            {
                Mediator.SetReceivedAnimationParameterValues(horizontal, vertical);
            }
        }

        public void ChangeAnimation(string trigger)
        {
            if (Mediator != null)
            {
                Mediator.ChangeAnimation(trigger);
            }
        }

        [PunRPC]
        private void RpcAnimationParameters(float horizontal, float vertical)
        {
            SetReceivedAnimationParameterValues(horizontal, vertical);
        }

        [PunRPC]
        private void RpcChangeAnimation(string trigger)
        {
            ChangeAnimation(trigger);
        }
    }
}
