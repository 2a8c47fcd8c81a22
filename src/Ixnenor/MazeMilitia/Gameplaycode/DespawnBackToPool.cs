/*
 * Returns this object to a PoolManager pool, either on request through DespawnObject or when no
 * camera renders it any more; OnEnable clears the flag, so each spawn gets at most one automatic
 * despawn.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class DespawnBackToPool: MonoBehaviour 
    {
        public string poolName = "Bullet";

        public bool isOnInvisibleDesawnAllowed = true;

        private bool _isDespawned;

        public void DespawnObject()
        {
            PathologicalGames.PoolManager.Pools [poolName].Despawn (transform);
        }

        void OnEnable()
        {
            _isDespawned = false;
        }

        void OnBecameInvisible()
        {
            // Does nothing when the pool registry is null or has no "Bullet" entry; _isDespawned
            // blocks repeat despawns until the next OnEnable.
            if (isOnInvisibleDesawnAllowed && !_isDespawned && PathologicalGames.PoolManager.Pools != null && PathologicalGames.PoolManager.Pools.ContainsKey ("Bullet"))
            {
                PathologicalGames.PoolManager.Pools ["Bullet"].Despawn (transform);
                _isDespawned = true;
            }
            
        }
    }
}
