/*
 * Drives one player's shot and reload cycle through two flags: shooting requires ready-to-shoot
 * and not reloading. ExecuteShoot clears readiness and the animation callback before starting an
 * animation. That animation's events later call FireBullet or FillGunMagazine to run any callback
 * set since. MakePlayerReadyToShootAgain and ReloadCompleted(true) reopen the gun, and the laser
 * beam line of the local, alive player follows these flags.
 */
using Ixnenor.MazeMilitia.Communication;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class BulletTargetDeciderData
    {
        /// <summary>
        /// Starts both laser vectors at zero until a position is stored.
        /// </summary>
        public BulletTargetDeciderData()
        {
            laserPosition = Vector3.zero;
            laserForward = Vector3.zero;
        }
    }

    public class Shooter : MonoBehaviour
    {
        [SerializeField]
        private PlayerManager _playerManager = null;
        private bool _isReloading;
        private bool _isReadyToShoot = true;

        public System.Action animationEventCallback;
        private BulletTargetDeciderData _bulletTargetDeciderData = new BulletTargetDeciderData();

        public void Reset()
        {
            _isReadyToShoot = true;
            _isReloading = false;
        }

        public void EnableFire(bool isEnable)
        {
            // Skipped once the player has won the round, so firing stays in whatever state it was
            // in.
            if(!_playerManager.HasWonRound())
            {
                ReloadCompleted(isEnable);

                MakeReadyToShoot(isEnable);
            }
        }

        public void ReloadGun()
        {
            ReloadCompleted(false);
            animationEventCallback = null;
            _playerManager.animationController.StartReloadingAnimation();
        }

        public bool IsLocalPlayer()
        {
            return _playerManager.IsLocalPlayer();
        }

        public void ReloadCompleted(bool isEnabled)
        {
            // The flag is inverted: ReloadCompleted(false) marks a reload in progress, which is
            // how ReloadGun starts one.
            _isReloading = !isEnabled;

            if (IsLocalPlayer() && _playerManager.IsAlive())
            {
                _playerManager.weaponManager.EnableLaserBeamLine(isEnabled);
            }
        }

        public void MakePlayerReadyToShootAgain()
        {
            MakeReadyToShoot(true);
        }

        public bool IsReadyToShoot()
        {
            return _isReadyToShoot && !_isReloading;
        }

        public void StartShoot()
        {
            ExecuteShoot();
        }

        public void FillGunMagazine()
        {
            // Unlike FireBullet, only the local player runs the callback here.
            if (animationEventCallback != null && IsLocalPlayer())
            {
                animationEventCallback();
            }
        }

        public void FireBullet()
        {
            if (animationEventCallback != null)
            {
                animationEventCallback();
            }
        }

        public void StartAttack(string attackType)
        {
            ExecuteShoot(attackType);
        }

        public BulletTargetDeciderData GetBulletDirection()
        {
            return _bulletTargetDeciderData;
        }

        private void MakeReadyToShoot(bool isReady)
        {
            _isReadyToShoot = isReady;

            // The laser is only switched while not reloading, so readiness set mid-reload leaves
            // the beam to ReloadCompleted.
            if (_playerManager.IsLocalPlayer() && !_isReloading && _playerManager.IsAlive())
            {
                _playerManager.weaponManager.EnableLaserBeamLine(isReady);
            }
        }

        private void ExecuteShoot(string trigger = "")
        {
            MakeReadyToShoot(false);
            // Cleared so that a callback left from an earlier shot or reload is not run by this
            // animation's events.
            animationEventCallback = null;

            // An empty trigger plays the standard shoot animation; StartAttack passes a named
            // trigger instead.
            if(trigger == string.Empty)
            {
                _playerManager.animationController.StartShootAnimation();
            }
            else
            {
                _playerManager.animationController.TriggerAnimation(trigger);
            }
        }

        private void StoreLineDrawerPosition()
        {
            _bulletTargetDeciderData.laserPosition = _playerManager.weaponManager.laserBeam.Line.position;
            _bulletTargetDeciderData.laserForward = _playerManager.weaponManager.laserBeam.Line.forward;
        }

    }
}
