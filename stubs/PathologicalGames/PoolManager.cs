// Stand-in for the PathologicalGames pool manager (PoolManager.Pools): the spawn pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get { return pools[key]; }
        }

        /// <summary>
        /// Adds a SpawnPool to the holder; spawned and despawned copies live under the holder.
        /// </summary>
        public SpawnPool Create(string poolName, GameObject owner)
        {
            SpawnPool spawnPool = owner.AddComponent<SpawnPool>();
            spawnPool.poolName = poolName;
            pools[poolName] = spawnPool;
            return spawnPool;
        }

        internal void Remove(SpawnPool spawnPool)
        {
            if (pools.TryGetValue(spawnPool.poolName, out SpawnPool found) && found == spawnPool)
                pools.Remove(spawnPool.poolName);
        }
    }
}
