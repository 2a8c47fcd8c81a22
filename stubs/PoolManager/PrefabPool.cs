// Stand-in for PoolManager (PathologicalGames object pooling): the instances of one prefab in a SpawnPool.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        /// When set, preloading is spread over preloadFrames frames instead of done at once.
        public bool preloadTime;
        public int preloadFrames = 2;
        public int cullAbove = 50;
        public int cullDelay = 60;

        [NonSerialized] internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();
        int made;

        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        internal int totalCount { get { Prune(); return spawned.Count + despawned.Count; } }

        void Prune() { spawned.RemoveAll(t => t == null); despawned.RemoveAll(t => t == null); }

        /// Makes despawned instances until the pool holds preloadAmount.
        public void PreloadInstances()
        {
            if (spawnPool == null || prefab == null) return;
            if (preloadTime && preloadFrames > 1 && spawnPool.gameObject.activeInHierarchy) spawnPool.StartCoroutine(PreloadOverFrames());
            else while (totalCount < preloadAmount) Preload();
        }

        IEnumerator PreloadOverFrames()
        {
            int perFrame = Math.Max(1, (int)Math.Ceiling((preloadAmount - totalCount) / (float)preloadFrames));
            while (totalCount < preloadAmount)
            {
                for (int i = 0; i < perFrame && totalCount < preloadAmount; i++) Preload();
                yield return null;
            }
        }

        void Preload()
        {
            Transform inst = Make(null, null, spawnPool.group);
            inst.gameObject.SetActive(false);
            despawned.Add(inst);
        }

        /// After cullDelay seconds, destroys despawned instances until at most cullAbove remain in the pool.
        public void StartCullDespawn()
        {
            if (spawnPool == null || !spawnPool.gameObject.activeInHierarchy) return;
            spawnPool.StartCoroutine(Cull());
        }

        IEnumerator Cull()
        {
            if (cullDelay > 0) yield return new WaitForSeconds(cullDelay);
            Prune();
            // The whole excess is destroyed in one pass here, and there is no cullDespawned
            // switch; PoolManager's PrefabPool culls only when cullDespawned is set and removes at
            // most cullMaxPerPass instances each pass, every cullDelay seconds.
            while (totalCount > cullAbove && despawned.Count > 0)
            {
                Transform t = despawned[0];
                despawned.RemoveAt(0);
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }

        Transform Make(Vector3? pos, Quaternion? rot, Transform parent)
        {
            Transform inst = pos.HasValue
                ? UnityEngine.Object.Instantiate(prefab, pos.Value, rot.Value, parent)
                : UnityEngine.Object.Instantiate(prefab, parent);
            inst.name = prefab.name + (++made).ToString("000");
            return inst;
        }

        /// A despawned instance if there is one, else a new copy; placed, parented and active.
        internal Transform SpawnInstance(Vector3? pos, Quaternion? rot, Transform parent)
        {
            Prune();
            Transform inst;
            if (despawned.Count > 0)
            {
                inst = despawned[0];
                despawned.RemoveAt(0);
                inst.SetParent(parent, false);
                inst.SetAsLastSibling();
                if (pos.HasValue) { inst.position = pos.Value; inst.rotation = rot.Value; }
                else { inst.localPosition = prefab.localPosition; inst.localRotation = prefab.localRotation; inst.localScale = prefab.localScale; }
            }
            else inst = Make(pos, rot, parent);
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        internal bool Despawn(Transform inst)
        {
            if (!spawned.Remove(inst)) return false;
            despawned.Add(inst);
            inst.gameObject.SetActive(false);
            return true;
        }
    }
}
