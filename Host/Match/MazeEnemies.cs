// The enemies of a maze played online or over LAN: EnemyManager sits in the maze's scene with the waypoints it spawns
// enemies at and the "Enemy" pool it takes them from; the pool's prefab is the enemy (EnemyAI, EnemyHealth and the
// collider a shot hits). The tutorial maze has none.
using UnityEngine;
using PathologicalGames;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        /// Called from a maze scene's Setup whose roots list EnemyManager: five waypoints on a line forty metres to the
        /// side of the spawn points (beyond an enemy's sight of them), and the enemy pool beside them.
        static void MazeEnemies(SceneBuilder b)
        {
            if (!Resources.Prefabs.ContainsKey("Enemy"))
            {
                Resources.Prefabs["Enemy"] = new SceneDefinition(typeof(EnemyAI), typeof(EnemyHealth), typeof(CapsuleCollider))
                {
                    Setup = e =>
                    {
                        // Each enemy is a root of its own (the pool does not reparent it), tagged "Enemy".
                        var body = e.Get<CapsuleCollider>();
                        body.gameObject.tag = "Enemy";
                        body.center = new Vector3(0, 1, 0); body.height = 2; body.radius = 0.5f;
                    }
                };
            }

            var enemies = b.Get<EnemyManager>();
            for (int i = 0; i < 5; i++)
            {
                EditorValues.Child(enemies.wayPoints.gameObject, "WayPoint" + (i + 1)).transform.localPosition = new Vector3(40, 0, i * 8);
            }
            // The pool is named after its object ("EnemyPool" is the pool "Enemy"); it wakes with the scene.
            GameObject poolObject = EditorValues.Child(enemies.gameObject, "EnemyPool");
            poolObject.SetActive(false);
            var pool = poolObject.AddComponent<SpawnPool>();
            pool.dontReparent = true;
            pool._perPrefabPoolOptions.Add(new PrefabPool(Resources.Load<Transform>("Enemy")) { preloadAmount = enemies.noOfEnemiesToSpawn });
            poolObject.SetActive(true);
        }
    }
}
