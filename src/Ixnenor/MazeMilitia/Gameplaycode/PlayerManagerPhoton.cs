namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of PlayerManager. The owner of the player sends its movement actions,
    /// availability, respawn, round restart and kill, death and headshot counts as RPCs on the
    /// player's PhotonView; each other copy of the player hands what it receives to its
    /// PlayerManager through the mediator. Respawn and restart also reach the owner, whose game
    /// restarts the round as everyone else's does.
    /// </summary>
    public class PlayerManagerPhoton : Photon.PunBehaviour, IPlayerManagerParticipant, IPlayerParticipant
    {
        public PlayerManagerMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        /// <summary>
        /// The master client hosts the online match.
        /// </summary>
        public bool IsServer()
        {
            return PhotonNetwork.isMasterClient;
        }

        #region senders

        public void Climbing(bool start)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcClimbing", PhotonTargets.Others, start);
            }
        }

        public void Crouching(bool start)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcCrouching", PhotonTargets.Others, start);
            }
        }

        public void Jump()
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcJump", PhotonTargets.Others);
            }
        }

        /// <summary>
        /// Shows the player to the others only; the owner shows itself.
        /// </summary>
        public void SendAvailabilityMessage()
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcAvailabilityMessage", PhotonTargets.Others);
            }
        }

        /// <summary>
        /// Every copy respawns the player, the owner's included; a copy that is already alive
        /// ignores the call, so repeated sends are harmless.
        /// </summary>
        public void RespawnPlayer()
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcRespawnPlayer", PhotonTargets.All);
            }
        }

        /// <summary>
        /// Every game in the room, the sender's included, restarts the round.
        /// </summary>
        public void RestartGame()
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcRestartGame", PhotonTargets.All);
            }
        }

        public void SendKillCount(int killCount)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcKillCount", PhotonTargets.Others, killCount);
            }
        }

        public void SendDeathCount(int deathCount)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcDeathCount", PhotonTargets.Others, deathCount);
            }
        }

        public void SendHeadShotCount(int headshotCount)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcHeadShotCount", PhotonTargets.Others, headshotCount);
            }
        }

        #endregion

        #region receivers

        public void ClimbingReceived(bool start)
        {
            if (Mediator != null)
            {
                Mediator.ClimbingReceived(start);
            }
        }

        public void CrouchingReceived(bool start)
        {
            if (Mediator != null)
            {
                Mediator.CrouchingReceived(start);
            }
        }

        public void JumpReceived()
        {
            if (Mediator != null)
            {
                Mediator.JumpReceived();
            }
        }

        public void ReceivedAvailabilityMessage()
        {
            if (Mediator != null)
            {
                Mediator.ReceivedAvailabilityMessage();
            }
        }

        public void RespawnPlayerReceived()
        {
            if (Mediator != null)
            {
                Mediator.RespawnPlayerReceived();
            }
        }

        public void ReceiveKillCount(int killCount)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveKillCount(killCount);
            }
        }

        public void ReceiveDeathCount(int deathCount)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveDeathCount(deathCount);
            }
        }

        public void ReceiveHeadShotCount(int headshotCount)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveHeadShotCount(headshotCount);
            }
        }

        #endregion

        #region RPCs

        [PunRPC]
        private void RpcClimbing(bool start)
        {
            ClimbingReceived(start);
        }

        [PunRPC]
        private void RpcCrouching(bool start)
        {
            CrouchingReceived(start);
        }

        [PunRPC]
        private void RpcJump()
        {
            JumpReceived();
        }

        [PunRPC]
        private void RpcAvailabilityMessage()
        {
            ReceivedAvailabilityMessage();
        }

        [PunRPC]
        private void RpcRespawnPlayer()
        {
            RespawnPlayerReceived();
        }

        [PunRPC]
        private void RpcRestartGame()
        {
            if (Mediator != null)
            {
                Mediator.RestartGameReceived();
            }
        }

        [PunRPC]
        private void RpcKillCount(int killCount)
        {
            ReceiveKillCount(killCount);
        }

        [PunRPC]
        private void RpcDeathCount(int deathCount)
        {
            ReceiveDeathCount(deathCount);
        }

        [PunRPC]
        private void RpcHeadShotCount(int headshotCount)
        {
            ReceiveHeadShotCount(headshotCount);
        }

        #endregion
    }
}
