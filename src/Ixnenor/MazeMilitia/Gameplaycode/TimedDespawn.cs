using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Sends its object back to the pool it was spawned from delayTime seconds after each spawn
    /// (each enable). An object no pool spawned is destroyed instead.
    /// </summary>
    public class TimedDespawn : MonoBehaviour
    {
        public float delayTime = 5f;

        private float _enabledTime;

        private void OnEnable()
        {
            // Only the start is taken here; delayTime is read every frame, because the owners set
            // it right after AddComponent, when this OnEnable has already run.
            _enabledTime = Time.time;
        }

        private void Update()
        {
            if (Time.time - _enabledTime >= delayTime)
            {
                Despawn();
            }
        }

        private void Despawn()
        {
            foreach (SpawnPool pool in PoolManager.Pools.Values)
            {
                if (pool != null && pool.IsSpawned(transform))
                {
                    pool.Despawn(transform);
                    return;
                }
            }

            Destroy(gameObject);
        }
    }
}
