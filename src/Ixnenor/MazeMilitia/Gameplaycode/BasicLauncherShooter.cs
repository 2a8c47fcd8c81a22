using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The local side of a launcher weapon (crossbow, slugger) in the network: when the owner's
    /// launcher fires, the pose the projectile left from is sent, and the other copies of the
    /// player fire their launcher from that pose. A reported hit on the local player is applied
    /// to it. The networked side sits on the same object and is paired through
    /// BasicLauncherShooterMediator.
    /// </summary>
    public class BasicLauncherShooter : MonoBehaviour, IBasicLauncherShooterParticipant
    {
        #region Fields

        public PlayerManager player;
        public WeaponCommonProperties weaponCommonProperties;

        /// <summary>
        /// Where the projectile leaves the launcher; this object when unset.
        /// </summary>
        public Transform bulletOuterPoint;

        private int _lastClipCount = -1;

        #endregion Fields

        #region IBasicLauncherShooterParticipant

        public BasicLauncherShooterMediator Mediator { get; set; }

        public bool IsAI
        {
            get { return player != null && player.IsAI; }
        }

        public bool IsLocalPlayer()
        {
            return player != null && player.playerId != null && player.playerId.IsLocalPlayer();
        }

        public void SendBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            if (Mediator != null)
            {
                Mediator.SendBulletDirectionAndPosition(bulletOuterPosition, bulletDirection);
            }
        }

        /// <summary>
        /// The owner fired: this copy fires from the same pose.
        /// </summary>
        public void OnSyncBulletDirectionAndPositionListener(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            IWeaponFunctionsExtended launcher = GetLauncher();
            if (launcher != null && gameObject.activeInHierarchy)
            {
                launcher.fire(bulletOuterPosition, bulletDirection);
            }
        }

        public void SendFireInfo(int targetId, byte accessoryNo)
        {
            if (Mediator != null)
            {
                Mediator.SendFireInfo(targetId, accessoryNo);
            }
        }

        /// <summary>
        /// The owner's shot hit the player with this id, on this part of the body.
        /// </summary>
        public void OnSendFireInfoListener(int targetId, byte accessoryNo)
        {
            ApplyHitToLocalTarget(targetId, accessoryNo, 1);
        }

        public void SendBulletHit(int tId, byte hitCount)
        {
            if (Mediator != null)
            {
                Mediator.SendBulletHit(tId, hitCount);
            }
        }

        /// <summary>
        /// The owner's shot hit the player with this id hitCount times.
        /// </summary>
        public void OnReceiveBulletHit(int tId, byte hitCount)
        {
            ApplyHitToLocalTarget(tId, (int)DetectedAccessory.None, hitCount);
        }

        #endregion IBasicLauncherShooterParticipant

        #region Unity Methods

        private void Awake()
        {
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }
            if (weaponCommonProperties == null)
            {
                weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            }
            BasicLauncherShooterMediator.CreateInstance(this);
        }

        private void OnEnable()
        {
            _lastClipCount = weaponCommonProperties != null ? weaponCommonProperties.CurrentAmmo : -1;
        }

        /// <summary>
        /// The owner's launcher lost a round from its clip this frame: it fired.
        /// </summary>
        private void LateUpdate()
        {
            if (weaponCommonProperties == null)
            {
                return;
            }

            int clipCount = weaponCommonProperties.CurrentAmmo;
            bool hasFired = _lastClipCount >= 0 && clipCount < _lastClipCount;
            _lastClipCount = clipCount;

            if (hasFired && Mediator != null && Mediator.IsLocalPlayer())
            {
                Transform outerPoint = bulletOuterPoint != null ? bulletOuterPoint : transform;
                SendBulletDirectionAndPosition(outerPoint.position, outerPoint.rotation);
            }
        }

        #endregion Unity Methods

        #region Private Methods

        private IWeaponFunctionsExtended GetLauncher()
        {
            if (weaponCommonProperties == null)
            {
                return null;
            }
            return weaponCommonProperties.WeaponFunctions as IWeaponFunctionsExtended;
        }

        /// <summary>
        /// Only the hit player's own device applies the damage, credited to this launcher's owner
        /// and weapon.
        /// </summary>
        private void ApplyHitToLocalTarget(int targetId, int accessoryNo, int hitCount)
        {
            if (hitCount <= 0 || weaponCommonProperties == null || GameManager.Instance == null)
            {
                return;
            }

            foreach (KeyValuePair<string, PlayerManager> entry in GameManager.Instance.playerList)
            {
                PlayerManager target = entry.Value;
                if (target == null || target == player || target.playerId == null || target.playerId.Id != targetId)
                {
                    continue;
                }

                if (target.IsLocalPlayer() && AccessoryInformation.IsDamageApplicable(accessoryNo))
                {
                    target.Damage(new DamageParameters
                    {
                        damage = weaponCommonProperties.Damage * hitCount,
                        damageType = DamageParameters.DamageType.projectile,
                        sourceId = weaponCommonProperties.weaponId,
                        originalSource = player != null ? player.transform : transform,
                        detectedAccessoryNo = accessoryNo
                    });
                }
                return;
            }
        }

        #endregion Private Methods
    }
}
