using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The guns dropped in the match, by pickup id. A dead player's gun is dropped here; when
    /// anyone picks it up, or it times out, it is removed by its id, and a restart clears them
    /// all.
    /// </summary>
    public class GunPickupManager : MonoBehaviour
    {
        public static GunPickupManager Instance;

        private readonly Dictionary<string, WeaponForPickUp> _pickups = new Dictionary<string, WeaponForPickUp>();

        private void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, false);
        }

        private void OnEnable()
        {
            GameManager.gameRestart += OnGameRestart;
        }

        private void OnDisable()
        {
            GameManager.gameRestart -= OnGameRestart;
        }

        /// <summary>
        /// A pickup of the named gun, from the pool, under the given id; null if the gun has no
        /// pickup prefab. The caller places it with WeaponForPickUp.SetWeapon.
        /// </summary>
        public WeaponForPickUp GetWeaponForPickup(string weaponName, string pickupId)
        {
            if (GunPrefabManager.Instance == null)
            {
                return null;
            }

            GameObject pickupObject = GunPrefabManager.Instance.GetWeaponForPickup(weaponName);
            if (pickupObject == null)
            {
                return null;
            }

            WeaponForPickUp pickup = pickupObject.GetComponent<WeaponForPickUp>();
            if (pickup == null)
            {
                pickup = pickupObject.AddComponent<WeaponForPickUp>();
            }

            // An id reused by a pickup still lying around replaces it.
            RemovePickup(pickupId);
            pickup.pickupId = pickupId;
            _pickups[pickupId] = pickup;
            return pickup;
        }

        /// <summary>
        /// The pickup was taken or timed out: it goes back to the pool. An unknown id (already
        /// removed) is ignored.
        /// </summary>
        public void GunPickedUp(string pickupId)
        {
            RemovePickup(pickupId);
        }

        private void RemovePickup(string pickupId)
        {
            WeaponForPickUp pickup;
            if (pickupId == null || !_pickups.TryGetValue(pickupId, out pickup))
            {
                return;
            }

            _pickups.Remove(pickupId);
            if (pickup != null && pickup.pickupId == pickupId)
            {
                pickup.DestroyGun();
            }
        }

        private void OnGameRestart()
        {
            List<string> pickupIds = new List<string>(_pickups.Keys);
            for (int i = 0; i < pickupIds.Count; i++)
            {
                RemovePickup(pickupIds[i]);
            }
        }
    }
}
