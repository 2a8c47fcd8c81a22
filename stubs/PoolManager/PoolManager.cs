// Stand-in for PoolManager (PathologicalGames object pooling): the pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager() { EngineLoop.OnReset += () => Pools.Clear(); }
    }

    /// The live SpawnPools by pool name; each registers itself when it wakes and leaves when destroyed.
    public class SpawnPoolsDict : Dictionary<string, SpawnPool> { }
}
