/*
 * Sends the owning copy's health, kevlar health and last shooter id as Photon RPCs to the other
 * copies. Each RPC hands its value to a receiver, which passes it to the Mediator if one is set.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of PlayerHealth. The owner applies damage to its own player and sends the
    /// resulting health, kevlar and last shooter as RPCs to the other copies, which set them
    /// through the mediator.
    /// </summary>
    public class PlayerHealthPhoton : Photon.PunBehaviour, IPlayerHealthParticipant
    {
        public PlayerHealthMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            // A copy without a PhotonView counts as not owned, so it sends nothing.
            return photonView != null && photonView.isMine;
        }

        #region senders

        public void SendPlayerHealthData(float health)
        {
            if (IsLocalPlayer())
            {
                // Others excludes the sender, so the owner never receives its own value and the
                // receivers need no ownership check.
                photonView.RPC("RpcHealth", PhotonTargets.Others, health);
            }
        }

        public void SendPlayerKevlarHealthData(float health)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcKevlarHealth", PhotonTargets.Others, health);
            }
        }

        public void SendLastShooterName(int lastShooterId)
        {
            if (IsLocalPlayer())
            {
                // Photon finds an RPC by method name, so this string must stay equal to
                // RpcLastAmmoShooter below.
                photonView.RPC("RpcLastAmmoShooter", PhotonTargets.Others, lastShooterId);
            }
        }

        #endregion

        #region receivers

        public void SetHealth(float health)
        {
            // With no Mediator the received value is dropped, not stored for later.
            if (Mediator != null)
            {
                Mediator.SetHealth(health);
            }
        }

        public void SetKevlarHealth(float health)
        {
            if (Mediator != null)
            {
                Mediator.SetKevlarHealth(health);
            }
        }

        public void SetLastAmmoShooter(int lastShooterId)
        {
            if (Mediator != null)
            {
                Mediator.SetLastAmmoShooter(lastShooterId);
            }
        }

        #endregion

        #region RPCs

        [PunRPC]
        private void RpcHealth(float health)
        {
            SetHealth(health);
        }

        [PunRPC]
        private void RpcKevlarHealth(float health)
        {
            SetKevlarHealth(health);
        }

        [PunRPC]
        private void RpcLastAmmoShooter(int lastShooterId)
        {
            SetLastAmmoShooter(lastShooterId);
        }

        #endregion
    }
}
