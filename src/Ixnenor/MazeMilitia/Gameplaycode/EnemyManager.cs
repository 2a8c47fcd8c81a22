/*
 * Keeps a set number of enemies in play. Start spawns noOfEnemiesToSpawn enemies at distinct
 * random waypoints from the "Enemy" pool, and each enemyKilled event spawns one replacement at a
 * random waypoint. KillEnemy shrinks an enemy with a tween before returning it to the pool. A
 * per-player list of the enemies targeting that player can also be registered, deregistered and
 * counted.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using PathologicalGames;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class EnemyManager : Singleton<EnemyManager>
    {
        public int noOfEnemiesToSpawn = 4;
        private SpawnPool _enemyPool;
        private List<Transform> _wayPointsList = new List<Transform>();
        public Transform wayPoints;

        /// <summary>
        /// Maps each player to the enemies currently targeting it; a player with no entry counts as
        /// targeted by none.
        /// </summary>
        private Dictionary<PlayerHealth, List<EnemyAI>> targetedPlayers = new Dictionary<PlayerHealth, List<EnemyAI>>();

        // Spawn an enemy.
        private void SpawnEnemy()
        {
	        // Uses one random waypoint from those collected in Start.
	        _enemyPool.Spawn("Enemy",PickRandom(_wayPointsList, 1)[0].position, Quaternion.identity);
        }

        public void KillEnemy(GameObject enemy)
        {
            StartCoroutine(Despawner(enemy));
        }

        IEnumerator Despawner(GameObject enemy)
        {
            // The shrink tween lasts 0.5 s and the wait is 0.6 s, so the tween finishes before
            // despawn. Scale is then reset to one so the pooled enemy comes back full size on its
            // next spawn.
            LeanTween.scale(enemy, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutElastic);
            yield return new WaitForSeconds(0.6f);
            _enemyPool.Despawn(enemy.transform);
            enemy.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Allows registering an enemy with a target player
        /// </summary>
        /// <param name="player"></param>
        /// <param name="enemy"></param>
        public void RegisterEnemyWithTargetPlayer(PlayerHealth player, EnemyAI enemy)
        {
            // Creates the player's list on first registration and ignores an enemy already in it,
            // so repeated calls leave a single entry.
            if (!targetedPlayers.ContainsKey(player))
            {
                targetedPlayers.Add(player, new List<EnemyAI>());
            }
            if (!targetedPlayers[player].Contains(enemy))
            {
                targetedPlayers[player].Add(enemy);
            }
        }


        /// <summary>
        /// Allows deregistering an enemy with a target player
        /// </summary>
        /// <param name="player"></param>
        /// <param name="enemy"></param>
        public void DeregisterEnemyWithTargetPlayer(PlayerHealth player, EnemyAI enemy)
        {
            // Removes only the enemy passed in; other enemies registered against the player stay.
            if (targetedPlayers.ContainsKey(player))
            {
                // remove this enemy from that key's list
                targetedPlayers[player].Remove(enemy);
            }
        }

        /// <summary>
        /// Allows to get number of enemies targeting a player
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public int GetTargetingEnemiesforPlayer(PlayerHealth player)
        {
            return targetedPlayers.ContainsKey(player) ? targetedPlayers[player].Count : 0;
        }

        /// <summary>
        /// Partial Fisher-Yates shuffle over an index array that returns up to num_values distinct
        /// elements; a larger request is capped at the list size. Example with 5 values and
        /// num_values 2: index 0 swaps with a random index in 0..4, then index 1 swaps with one in
        /// 1..4. The values at indices 0 and 1 are returned, so no element repeats.
        /// </summary>
        List<T> PickRandom<T>(List<T> values, int num_values)
        {
            System.Random rand = new System.Random();
            if (num_values >= values.Count)
            {
                num_values = values.Count;
            }

            int[] range = Enumerable.Range(0, values.Count).ToArray();

            List<T> result = new List<T>();

            for (int i = 0; i < num_values; i++)
            {
                int r = rand.Next(i, values.Count);
                int tmp = range[i];
                range[i] = range[r];
                range[r] = tmp;
                result.Add(values[range[i]]);
            }
                return result;
        }

        void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so a disabled manager stops respawning.
            EnemyHealth.enemyKilled += SpawnEnemy;
        }

        void Start()
        {
            // Waypoints are the direct children of wayPoints, gathered once, and the pool named
            // "Enemy" must exist by the time Start runs.
            _enemyPool = PoolManager.Pools["Enemy"];
            for (int i = 0; i < wayPoints.childCount; i++)
            {
                _wayPointsList.Add(wayPoints.GetChild(i));
            }
            List<Transform> transforms = PickRandom(_wayPointsList, noOfEnemiesToSpawn);
            for (int i = 0; i < transforms.Count; i++)
            {
                _enemyPool.Spawn("Enemy", transforms[i].position, Quaternion.identity);
            }
        }

        void OnDisable()
        {
            EnemyHealth.enemyKilled -= SpawnEnemy;
        }
    }
}
