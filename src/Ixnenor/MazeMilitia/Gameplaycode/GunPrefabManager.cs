/*
 * Loads weapon prefabs from Resources once per name, caches them and hands out copies. Pickup
 * weapons are spawned from the "Bullet" pool, while character weapons are instantiated directly,
 * optionally under a parent. It also runs delayed destruction of weapon objects through MEC
 * coroutines tied to this manager's lifetime.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using MovementEffects;
    using PathologicalGames;

    public class GunPrefabManager : MonoBehaviour
    {
        public static GunPrefabManager Instance;

        private Dictionary<string, GameObject> _weaponPrefabs = new Dictionary<string, GameObject>();
        private string fpsString = "FPS";
        private string prefabString = "Prefab";
       
        #region GetWeapon

        public GameObject GetWeaponForPickup(string weaponName, Transform parent = null)
        {
            // Cache keys carry the "Guns/" prefix. A failed load is cached as null, so it is not
            // retried and the method returns null.
            if (!_weaponPrefabs.ContainsKey("Guns/" + weaponName))
            {
                _weaponPrefabs.Add("Guns/" + weaponName, Resources.Load<GameObject>("Guns/" + weaponName));
            }
            GameObject pickUpWeapon = null;
            if (_weaponPrefabs["Guns/" + weaponName] != null)
            {
                pickUpWeapon = parent == null ?
               PoolManager.Pools["Bullet"].Spawn(_weaponPrefabs["Guns/" + weaponName]).gameObject :
               PoolManager.Pools["Bullet"].Spawn(_weaponPrefabs["Guns/" + weaponName], parent).gameObject;    
            }
            
            return pickUpWeapon;
        }

        public GameObject GetWeaponOfName(string weaponName, bool isFps = false, Transform parent = null)
        {
            // Example: "Rifle" with isFps true uses the key "RifleFPS" and loads the path
            // "RiflePrefabFPS"; with isFps false the key is "Rifle" and the path "RiflePrefab". A
            // failed load is cached as null, as above.
            var key = weaponName + (isFps ? fpsString : string.Empty);
            if (!_weaponPrefabs.ContainsKey(key))
            {
                var path = weaponName + prefabString + (isFps ? fpsString : string.Empty);
                _weaponPrefabs.Add(key, Resources.Load<GameObject>(path));
            }
            GameObject spawnedWeapon = null;
            if (_weaponPrefabs[key] != null)
            {
                // With a parent, the copy keeps the prefab's local transform because
                // worldPositionStays is false.
                spawnedWeapon = parent == null ? Instantiate(_weaponPrefabs[key]) : Instantiate(_weaponPrefabs[key], parent, false);
            }
            return spawnedWeapon;
        }
        #endregion
        public CoroutineHandle StartDestroyCoroutine(GameObject gun, float timeToWait)
        {
            // CancelWithDestroy stops the countdown if this manager's GameObject is destroyed
            // first, and the returned handle lets StopDestroyCoroutine cancel it.
            return Timing.RunCoroutine(DestroyGunAfterSomeTimeCoroutine(gun, timeToWait).CancelWithDestroy(gameObject));
        }
        public void StopDestroyCoroutine(CoroutineHandle coroutine)
        {
            Timing.KillCoroutines(coroutine);
        }
        void  Awake ()
		{
			Utility.InitializeSingleton(ref Instance, this, true);
		}

        public IEnumerator<float> DestroyGunAfterSomeTimeCoroutine(GameObject gun, float timeToWait)
        {
            yield return Timing.WaitForSeconds(timeToWait);
            // The gun may have been destroyed during the wait. If it still exists, its
            // AssetUnloader, when present, releases related assets before the object is destroyed.
            if (gun != null)
            {
                var unloader = gun.GetComponent<AssetUnloader>();
                if (unloader != null)
                {
                    unloader.GetComponent<AssetUnloader>().UnloadAllRelatedAssets();
                }
                Destroy(gun);
            }
        }
    }
}
