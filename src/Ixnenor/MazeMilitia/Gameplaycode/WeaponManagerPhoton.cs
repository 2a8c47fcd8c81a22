namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of WeaponManager. The owner sends the weapon it holds and the states its
    /// weapon enters as RPCs to the other copies of the player, which hand them to their
    /// WeaponManager through the mediator.
    /// </summary>
    public class WeaponManagerPhoton : Photon.PunBehaviour, IWeaponManagerParticipant, IPlayerParticipant
    {
        public WeaponManagerMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        public void SendCurrentWeaponName(string weaponName)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcCurrentWeaponName", PhotonTargets.Others, weaponName);
            }
        }

        public void ReceiveCurrentWeaponName(string weaponName)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveCurrentWeaponName(weaponName);
            }
        }

        public void SendWeaponStateTrigger(string trigger)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcWeaponStateTrigger", PhotonTargets.Others, trigger);
            }
        }

        public void ReceiveWeaponStateTrigger(string trigger)
        {
            if (Mediator != null)
            {
                Mediator.ReceiveWeaponStateTrigger(trigger);
            }
        }

        [PunRPC]
        private void RpcCurrentWeaponName(string weaponName)
        {
            ReceiveCurrentWeaponName(weaponName);
        }

        [PunRPC]
        private void RpcWeaponStateTrigger(string trigger)
        {
            ReceiveWeaponStateTrigger(trigger);
        }
    }
}
