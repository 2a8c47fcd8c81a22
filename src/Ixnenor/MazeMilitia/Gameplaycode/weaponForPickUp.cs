/*
 * Turns a dropped weapon into a timed pickup. SetWeapon copies the owner's current weapon details,
 * raises the weapon two units above the owner, enables its collider on the WeaponDetector layer
 * and starts an expiry timer that reports the pickup id after DataManager's pickup time.
 * DestroyGun disables the collider and returns the object to the Bullet pool.
 */
using PathologicalGames;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class WeaponForPickUp : UnityEngine.MonoBehaviour
    {
        public PlayerManager owner;

        public UnityEngine.Collider sphereCollider;

        public int weaponId;

        public int upgradeLevel;
        public int ownerId;

        public string pickupId;

        /// <summary>
        /// Each SetWeapon and DestroyGun bumps this, so an expiry timer can tell whether its drop
        /// is still current.
        /// </summary>
        private int dropVersion;

        public void SetWeapon(PlayerManager ownerPlayer)
        {
            owner = ownerPlayer;
            ownerId = ownerPlayer.playerId.Id;
            gameObject.name = ownerPlayer.weaponManager.currentWeapon.weaponName;
            weaponId = ownerPlayer.weaponManager.currentWeapon.weaponId;
            upgradeLevel = ownerPlayer.weaponManager.currentWeapon.UpgradeLevel;
            dropVersion++;
            Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(Destroyer(), gameObject));
            transform.position = owner.myTransform.position + Constants.vector3Up * 2f;
            gameObject.SetLayer(UnityEngine.LayerMask.NameToLayer("WeaponDetector"), true);
            if (sphereCollider == null)
                sphereCollider = GetComponent<UnityEngine.Collider>();
            sphereCollider.enabled = true;
        }

        private IEnumerator<float> Destroyer()
        {
            int version = dropVersion;
            yield return Timing.WaitForSeconds((float)DataManager.Instance.timeForWeaponPickup);
            // Example: a drop sets version 1, the gun is despawned (2) and reused (3); the first
            // timer sees 1 != 3 and exits.
            if (version != dropVersion)
                yield break;
            GunPickupManager.Instance.GunPickedUp(pickupId);
        }

        public void DestroyGun()
        {
            sphereCollider.enabled = false;
            dropVersion++;
            PoolManager.Pools["Bullet"].Despawn(transform);
        }

    }


}
