/*
 * Configures per-prefab pools inside the PoolManager pool named "Bullet" from inspector entries.
 * On each enable, a call scheduled 0.1 seconds later walks the entries. For a prefab not yet in
 * "Bullet" it creates, registers and preloads a prefab pool; otherwise it updates the existing
 * pool's preload and cull settings. Nothing happens if the "Bullet" pool does not exist yet when
 * that call runs.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PoolSizeController : MonoBehaviour
    {
        /// <summary>
        /// One entry per prefab; on the enable path only preloadAmount and the active threshold and
        /// delay are applied.
        /// </summary>
        [Serializable]
        public struct PoolItem
        {
            public Transform prefab;
            public int preloadAmount;
            public int destroyThresholdWhenActive;
            public int destroyThresholdWhenInActive;
            public int destroyDelayWhenActive;
            public int destroyDelayWhenInActive;
        }

        /// <summary>
        /// Starts with one default entry whose prefab is null; every entry needs a prefab, since
        /// the enable path reads prefab.name.
        /// </summary>
        public List<PoolItem> poolItems = new List<PoolItem> { default(PoolItem) };
        public bool controlSizeOnDisable = true;

        void SetPoolLimitsOnEnable()
        {
            if (PoolManager.Pools != null && PoolManager.Pools.ContainsKey("Bullet"))
            {
                for (int i = 0; i < poolItems.Count; i++)
                {
                    PrefabPool prefabPool;
                    // Prefab pools are keyed by the prefab's name, so two entries whose prefabs
                    // share a name share one pool, and the later entry's settings win.
                    if (!PoolManager.Pools["Bullet"].prefabPools.ContainsKey(poolItems[i].prefab.name))
                    {
                        prefabPool = new PrefabPool(poolItems[i].prefab);
                        // Settings are applied before CreatePrefabPool and PreloadInstances, so
                        // the new pool is registered and preloaded with this entry's values.
                        SetPrefabPoolDataOnEnable(ref prefabPool, i);
                        PoolManager.Pools["Bullet"].CreatePrefabPool(prefabPool);
                        prefabPool.PreloadInstances();
                    }
                    else
                    {
                        prefabPool = PoolManager.Pools["Bullet"].prefabPools[poolItems[i].prefab.name];
                        SetPrefabPoolDataOnEnable(ref prefabPool, i);
                    }
                }
            }
        }

        void SetPrefabPoolDataOnEnable(ref PrefabPool prefabPool, int poolItemIdex)
        {
            prefabPool.preloadAmount = poolItems[poolItemIdex].preloadAmount;
            prefabPool.cullAbove = poolItems[poolItemIdex].destroyThresholdWhenActive;
            prefabPool.cullDelay = poolItems[poolItemIdex].destroyDelayWhenActive;
            // preloadFrames receives the same number as preloadAmount, for example 20 instances
            // and 20 frames.
            prefabPool.preloadFrames = poolItems[poolItemIdex].preloadAmount;
        }

        void SetPoolLimitsOnDisable()
        {
            if ((PoolManager.Pools != null) && (PoolManager.Pools.ContainsKey("Bullet") && controlSizeOnDisable))
            {
                for (int i = 0; i < poolItems.Count; i++)
                {
                    if (!PoolManager.Pools["Bullet"].prefabPools.ContainsKey(poolItems[i].prefab.name)) continue;
                    PrefabPool prefabPool = PoolManager.Pools["Bullet"].prefabPools[poolItems[i].prefab.name];
                    prefabPool.cullAbove = poolItems[i].destroyThresholdWhenInActive;
                    prefabPool.cullDelay = poolItems[i].destroyDelayWhenInActive;
                    prefabPool.StartCullDespawn();
                }
            }
        }

        void OnEnable()
        {
            this.InvokeActionCancelOnDestroy(SetPoolLimitsOnEnable, 0.1f);
        }

        void OnDisable()
        {
        }
    }
}
