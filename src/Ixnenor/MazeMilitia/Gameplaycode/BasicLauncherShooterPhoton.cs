/*
 * Sends the owner's bullet start and direction, fire info and hits through Photon to the other
 * clients' copies of this player, and hands what arrives there to the mediator. Each Send method
 * acts only on the copy whose photonView is owned here. The matching [PunRPC] method runs on the
 * remote copies and forwards through its listener. The RPCs target PhotonTargets.Others, so the
 * sending copy never receives its own call back.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of BasicLauncherShooter. The owner's shots (the bullet's start and
    /// direction, the fire info, the hits) go as RPCs to the other copies of the player, which
    /// hand them to their launcher through the mediator; the owner has already played them.
    /// </summary>
    public class BasicLauncherShooterPhoton : Photon.PunBehaviour, IBasicLauncherShooterParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Set from outside through Mediator; until then, calls that arrive do nothing and are not
        /// kept for later.
        /// </summary>
        private BasicLauncherShooterMediator _mediator;

        public BasicLauncherShooterMediator Mediator
        {
            get { return _mediator; }
            set { _mediator = value; }
        }

        public bool IsAI { get; set; }

        public bool IsLocalPlayer()
        {
            // False while there is no photonView, so such a copy sends nothing.
            return photonView != null && photonView.isMine;
        }

        #region senders

        public void SendBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            if (IsLocalPlayer())
            {
                // Photon finds the receiving method by this name string, so renaming a [PunRPC]
                // method below breaks the call without a compile error; the arguments must also
                // match its parameters in order and type.
                photonView.RPC("RpcBulletDirectionAndPosition", PhotonTargets.Others, bulletOuterPosition, bulletDirection);
            }
        }

        public void SendFireInfo(int targetId, byte accessoryNo)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcFireInfo", PhotonTargets.Others, targetId, accessoryNo);
            }
        }

        public void SendBulletHit(int tId, byte hitCount)
        {
            if (IsLocalPlayer())
            {
                photonView.RPC("RpcBulletHit", PhotonTargets.Others, tId, hitCount);
            }
        }

        #endregion

        #region receivers

        /// <summary>
        /// Receivers have no ownership check because the RPCs below only ever reach the other
        /// copies.
        /// </summary>
        public void OnSyncBulletDirectionAndPositionListener(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            if (_mediator != null)
            {
                _mediator.OnSyncBulletDirectionAndPositionListener(bulletOuterPosition, bulletDirection);
            }
        }

        public void OnSendFireInfoListener(int targetId, byte accessoryNo)
        {
            if (_mediator != null)
            {
                _mediator.OnSendFireInfoListener(targetId, accessoryNo);
            }
        }

        public void OnReceiveBulletHit(int tId, byte hitCount)
        {
            if (_mediator != null)
            {
                _mediator.OnReceiveBulletHit(tId, hitCount);
            }
        }

        #endregion

        #region RPCs

        /// <summary>
        /// Runs on each remote copy, called by the method name passed to photonView.RPC, with the
        /// arguments in the order sent.
        /// </summary>
        [PunRPC]
        private void RpcBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            OnSyncBulletDirectionAndPositionListener(bulletOuterPosition, bulletDirection);
        }

        [PunRPC]
        private void RpcFireInfo(int targetId, byte accessoryNo)
        {
            OnSendFireInfoListener(targetId, accessoryNo);
        }

        [PunRPC]
        private void RpcBulletHit(int tId, byte hitCount)
        {
            OnReceiveBulletHit(tId, hitCount);
        }

        #endregion
    }
}
