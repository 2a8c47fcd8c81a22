// Stand-in for PoolManager (PathologicalGames object pooling): a pool a scene holds, spawning and despawning copies.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        /// The name in PoolManager.Pools; empty means the GameObject's name without "Pool".
        public string poolName = "";
        /// The prefab pools set up in the editor; made and preloaded when the pool wakes.
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        /// When set, a spawn with no parent given is a root of its own instead of a child of the pool's group.
        public bool dontReparent;

        /// The prefab pools by prefab name.
        public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
        readonly List<PrefabPool> all = new List<PrefabPool>();

        public Transform group { get { return transform; } }
        Transform Group { get { return dontReparent ? null : group; } }

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "");
            if (PoolManager.Pools.ContainsKey(poolName)) Debug.LogError("PoolManager: a pool named " + poolName + " already exists");
            else PoolManager.Pools.Add(poolName, this);
            foreach (PrefabPool p in _perPrefabPoolOptions) if (p != null && p.prefab != null) CreatePrefabPool(p);
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName ?? "", out SpawnPool p) && p == this) PoolManager.Pools.Remove(poolName);
        }

        /// Adds a prefab pool (keyed by its prefab's name) and preloads it.
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPools.ContainsKey(prefabPool.prefab.name))
            {
                Debug.LogError("SpawnPool " + poolName + ": a prefab pool for " + prefabPool.prefab.name + " already exists");
                return;
            }
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool.prefab.name, prefabPool);
            all.Add(prefabPool);
            prefabPool.PreloadInstances();
        }

        PrefabPool PoolOf(Transform prefab)
        {
            foreach (PrefabPool p in all) if (p.prefab == prefab) return p;
            var pool = new PrefabPool(prefab) { preloadAmount = 0 };
            // A different prefab with a name already in use gets a pool of its own that is not listed by name.
            if (prefabPools.ContainsKey(prefab.name)) { pool.spawnPool = this; all.Add(pool); }
            else CreatePrefabPool(pool);
            return pool;
        }

        Transform Spawn(Transform prefab, Vector3? pos, Quaternion? rot, Transform parent)
        {
            return PoolOf(prefab).SpawnInstance(pos, rot, parent != null ? parent : Group);
        }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, null, null, null); }
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab, pos, rot, null); }
        public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform, null, null, null); }
        public Transform Spawn(GameObject prefab, Transform parent) { return Spawn(prefab.transform, null, null, parent); }
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab.transform, pos, rot, null); }
        /// Spawns from the prefab pool set up for the prefab of this name.
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            if (!prefabPools.TryGetValue(prefabName, out PrefabPool p))
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab pool for " + prefabName);
                return null;
            }
            return p.SpawnInstance(pos, rot, Group);
        }

        /// Deactivates the instance and keeps it for reuse; it stays where it is in the hierarchy.
        public void Despawn(Transform instance)
        {
            if (instance == null) { Debug.LogError("SpawnPool " + poolName + ": cannot despawn a missing instance"); return; }
            foreach (PrefabPool p in all) if (p.Despawn(instance)) return;
            Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
        }

        public bool IsSpawned(Transform instance)
        {
            if (instance == null) return false;
            foreach (PrefabPool p in all) if (p.spawned.Contains(instance)) return true;
            return false;
        }
    }
}
